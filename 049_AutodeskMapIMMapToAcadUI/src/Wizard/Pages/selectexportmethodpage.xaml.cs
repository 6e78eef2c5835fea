using System.Windows;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard.Pages
{
    /// <summary>
    ///   Interaction logic for SelectExportMethodPage.xaml
    /// </summary>
    public partial class SelectExportMethodPage : TBExporterBasePage
    {
        public override void InitUI()
        {
            // The two buttons are set as exact opposites, so exactly one of them is checked.
            editableExportMethodRadioButton.IsChecked = DataObject.ExportMethodEditable;
            visualExportMethodRadioButton.IsChecked = !DataObject.ExportMethodEditable;
            base.InitUI();
        }

        #region " Overrides "

         protected override void UpdateNavigationLinks()
        {
            Controller.EnableLink(typeof(SelectFilePage).Name);
            // Make sure the two other pages are not in the list of available links before these are enabled
            Controller.DisableLink(typeof(SetConversionOptionsPage).Name);
            Controller.DisableLink(typeof(ExportDwgPage).Name);
        }
        #endregion
    }
}
