/*
 * Group box for control-distance standard deviations. Its layout comes from the matching XAML,
 * which InitializeComponent loads when the box is constructed.
 */
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for UpdateStandardDeviationControlDistanceGroupBox.xaml
    /// </summary>
    internal partial class UpdateStandardDeviationControlDistanceGroupBox : GroupBox
    {
        public UpdateStandardDeviationControlDistanceGroupBox()
        {
            InitializeComponent();
        }
    }
}
