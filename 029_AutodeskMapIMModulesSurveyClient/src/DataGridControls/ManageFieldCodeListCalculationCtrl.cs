/*
 * Hosts a survey custom data grid with the field-code calculation columns. At runtime the
 * constructor fetches the grid's custom setting from the survey application's data object, gives
 * the two tolerance columns tooltips and a project-linear unit type, then hands the setting back
 * to the grid.
 */
using System.Windows.Forms;

using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class ManageFieldCodeListCalculationCtrl : UserControl
    {
        public ManageFieldCodeListCalculationCtrl()
        {
            InitializeComponent();
            // In the designer only InitializeComponent runs, so the grid keeps its designer
            // columns without the survey application.
            if (UIHelper.IsInDesignModeStatic) { return; }

            // Must follow InitializeComponent, since setup reads the grid field and column indexes
            // it creates.
            SetupSurveyCustomDataGridView();
        }
       
        /// <summary>
        /// Setup the survey custom datagridview. Setup the tooltips and the customed settings.
        /// </summary>
        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;            

            // The setting is looked up by the table enum cast to int together with this grid
            // instance.
            DataGridCustomSetting customSetting = surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting((int)SurveyDataGridCustomSettings.CustomGridSettingTables.ManageFieldCodeListCalculation,
                                                                                                                                this.dataGridManageFieldCodeListCalculation);

            // Setup the tooltips of the tolerances
            customSetting.ToolTipText[this.ColumnIdenticalTolerance.Index] = Resources.ManageFieldCodeListColumnIdenticalTolerance;
            // Index is the position from the designer's AddRange (identical tolerance 6, existing
            // tolerance 10), not the display order a user can rearrange.
            customSetting.ToolTipText[this.ColumnExistingTolerance.Index] = Resources.ManageFieldCodeListColumnExistingTolerance;

            // Both tolerance columns, formatted N3 in the designer, are tagged as project linear
            // values.
            customSetting.ColumnUnitType[this.ColumnIdenticalTolerance.Index] = GridColumnUnitType.ProjectLinear;
            customSetting.ColumnUnitType[this.ColumnExistingTolerance.Index] = GridColumnUnitType.ProjectLinear;

            // The inherited custom gridview must set the datasetting
            this.dataGridManageFieldCodeListCalculation.DataGridCustomSetting = customSetting;
        }
    }
}
