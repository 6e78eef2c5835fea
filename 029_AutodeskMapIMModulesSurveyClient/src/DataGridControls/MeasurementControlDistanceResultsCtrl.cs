/*
 * Shows survey distance control results, with read-only columns for the from and to identifiers
 * and field codes, the Fs distance, and a status image for the result type. After the designer
 * builds the columns, the constructor takes this grid's custom setting from the shared survey
 * application, gives the Fs column its tooltip and distance unit type, and assigns the setting
 * back to the grid. Users can't add or delete rows.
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
    /// DistanceMeasurementControl results DataGrid
    /// </summary>
    public partial class MeasurementControlDistanceResultsCtrl : UserControl
    {
        public MeasurementControlDistanceResultsCtrl()
        {
            InitializeComponent();
            // In design mode the custom setting is never fetched or applied.
            if (UIHelper.IsInDesignModeStatic == true)
            {
                return;
            }
            this.SetupSurveyCustomDataGridView();
        }

        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;
            CustomGridSetting.DataGridCustomSetting dataGridCustomSetting = surveyApplication.DataObject.DataGridCustomSettings.GetDataGridCustomSetting((int)(GridCustomSettingItem.MeasurementControlDistanceResults), this.dataGridMeasurementControlDistanceResults);
            // The Fs column's Index is its slot in the setting's arrays.
            dataGridCustomSetting.ToolTipText[this.ColumnFsDistance.Index] = Survey.Client.Properties.Resources.MeasurementControlDistanceResultColumnFs;
            dataGridCustomSetting.ColumnUnitType[this.ColumnFsDistance.Index] = CustomGridSetting.GridColumnUnitType.DISTANCE;
            this.dataGridMeasurementControlDistanceResults.DataGridCustomSetting = dataGridCustomSetting;
        }
    }
}
