/*
 * A settings panel whose bindings read from a calculation-project reference row, which is fetched
 * through the survey connection when the panel is constructed. If no row is returned, the panel
 * sets no DataContext of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.CustomControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    /// <summary>
    /// Interaction logic for ControlDistanceSettings.xaml
    /// </summary>
    internal partial class ControlDistanceSettings : WrapPanel
    {

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ControlDistanceSettings()
        {
            InitializeComponent();
            InitializeDataContext();

        }


        /// <summary>
        /// Initializes the data context
        /// </summary>
        private void InitializeDataContext()
        {
            // Reads the row from the named project table and its reference table over the current
            // survey application's connection.
            genericLayerDefaultCalculationSettings = SurveyGenericLayer.GetGenericReferenceRow(this.SurveyApplication.DataObject.TBConnection,
                "TB_SUR_CALC_PROJECT",
                "TB_SUR_CALC_PROJECT_REF");

            if (genericLayerDefaultCalculationSettings == null)
            {
                // Leaves DataContext unset, so the panel keeps whatever context it inherits from
                // its parent.
                return;
            }

            this.DataContext = genericLayerDefaultCalculationSettings;

        }

        #endregion 
        #region properties

        /// <summary>
        /// Typed as object and used only as the DataContext, so bindings in the markup resolve
        /// against the row's members.
        /// </summary>
        object genericLayerDefaultCalculationSettings;
        /// <summary>
        /// Gets the Survey Application instance
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get
            {
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        #endregion

    }
}
