using System.Windows;
using Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard.Pages
{
    /// <summary>
    /// This wizard page handles the export process of the exporter.
    /// </summary>
    public partial class ExportDwgPage : AutomaticWizardPage
    {
        /// <summary>
        /// Showing this page only raises the controller's ExportDwgPageReached event. Nothing else
        /// happens here.
        /// </summary>
        public override void InitUI()
        {
            ((TBExporterWizardController)Controller).OnExportDwgPageReached();
        }
    }
}
