/*
 * Group box the dialog creates for each tachymeter item, with that item as DataContext. Its layout
 * comes from the XAML loaded by InitializeComponent.
 */
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for UpdateStandardDeviationTachymeterGroupBox.xaml
    /// </summary>
    internal partial class UpdateStandardDeviationTachymeterGroupBox : GroupBox
    {
        public UpdateStandardDeviationTachymeterGroupBox()
        {
            InitializeComponent();
        }
    }
}
