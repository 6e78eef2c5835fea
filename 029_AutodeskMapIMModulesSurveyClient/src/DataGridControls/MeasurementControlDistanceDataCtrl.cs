/*
 * Shows survey distance measurements between pairs of points: from and to identifiers and field
 * codes, an active flag, and the measured distance to three decimals. The designer half of the
 * class builds the columns. At run time the constructor takes this grid's custom setting from the
 * shared survey application, sets the distance column's tooltip and distance unit type, and then
 * lets users add and delete rows, which the designer code turns off.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Forms.WpfControls;
using CustomGridSetting = Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// DistanceMeasurementControlDataGrid
    /// </summary>
    public partial class MeasurementControlDistanceDataCtrl : UserControl
    {
        public MeasurementControlDistanceDataCtrl()
        {
            InitializeComponent();
            // In design mode all setup is skipped, so the grid keeps the designer's ban on adding
            // and deleting rows.
            if (UIHelper.IsInDesignModeStatic == true)
            {
                return;
            }
            this.SetupSurveyCustomDataGridView();
            this.dataGridMeasurementControlDistanceData.AllowUserToAddRows = true;
            this.dataGridMeasurementControlDistanceData.AllowUserToDeleteRows = true;
        }
        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;
            CustomGridSetting.DataGridCustomSetting dataGridCustomSetting = surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting((int)(GridCustomSettingItem.MeasurementControlDistanceData), this.dataGridMeasurementControlDistanceData);
            // The tooltip and unit arrays are indexed by column position, so this must run after
            // InitializeComponent has created the columns.
            dataGridCustomSetting.ToolTipText[this.ColumnDistance.Index] = Survey.Client.Properties.Resources.MeasurementControlDistanceDataColumnDistance;
            dataGridCustomSetting.ColumnUnitType[this.ColumnDistance.Index] = CustomGridSetting.GridColumnUnitType.DISTANCE;
            this.dataGridMeasurementControlDistanceData.DataGridCustomSetting = dataGridCustomSetting;
        }
    }
}
