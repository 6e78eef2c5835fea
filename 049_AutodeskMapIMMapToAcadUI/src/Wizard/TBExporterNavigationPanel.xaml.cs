using Autodesk.Map.IM.Forms.WpfControls.Navigation;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard
{
    /// <summary>
    /// Interaction logic for TBExporterNavigationPanel.xaml
    /// </summary>
    public partial class TBExporterNavigationPanel : NavigationPanel
    {
        /// <summary>
        /// A constructor - initialize the component
        /// </summary>
        public TBExporterNavigationPanel()
        {
            // The link names in the XAML must equal the page class names, because the pages enable
            // and disable links by type name.
            InitializeComponent();
        }
    }
}
