// Stand-in for the framework's wizard data object: the state the pages of one wizard share.
using System.Windows;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard
{
    public class WizardDataObject : DependencyObject
    {
        public WizardDataObject(Autodesk.Map.IM.Forms.Document document)
        {
            Document = document;
        }

        public Autodesk.Map.IM.Forms.Document Document { get; }
    }
}
