// Stand-in for the framework's wizard window: a window holding one wizard control.
using System.Windows;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard
{
    public class WizardWindow : Window
    {
        public WizardWindow(string title, WizardControl wizardControl)
        {
            Title = title;
            Content = wizardControl;
        }
    }
}
