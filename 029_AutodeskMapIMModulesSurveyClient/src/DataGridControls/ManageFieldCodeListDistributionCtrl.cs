/*
 * Hosts a survey custom data grid with field-code distribution columns: rule, placeholder, feature
 * class, identifier and position flags, and ten attribute name/value pairs. At runtime the
 * constructor fetches this grid's custom setting from the survey application and assigns it to the
 * grid, with no extra per-column settings.
 */
using System.Windows.Forms;

using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class ManageFieldCodeListDistributionCtrl : UserControl
    {
        public ManageFieldCodeListDistributionCtrl()
        {
            InitializeComponent();
            // Design mode stops after InitializeComponent, leaving the plain designer grid.
            if (UIHelper.IsInDesignModeStatic) { return; }

            // Runs after InitializeComponent because it passes the grid that method creates.
            SetupSurveyCustomDataGridView();
        }
       
        /// <summary>
        /// Setup the survey custom datagridview. Setup the customed settings.
        /// </summary>
        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;            

            // Keyed by the distribution table enum as int plus this grid.
            DataGridCustomSetting customSetting = surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting((int)SurveyDataGridCustomSettings.CustomGridSettingTables.ManageFieldCodeListDistribution,
                                                                                                                                this.dataGridManageFieldCodeListDistribution);

            // The inherited custom gridview must set the datasetting
            this.dataGridManageFieldCodeListDistribution.DataGridCustomSetting = customSetting;

        }
    }
}
