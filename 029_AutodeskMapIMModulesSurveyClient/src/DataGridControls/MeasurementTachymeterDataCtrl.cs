/*
 * Sets up the tachymeter measurement grid declared in the designer part at run time. The
 * constructor calls InitializeComponent first, because the setup reads column objects and their
 * Index values, and those exist only after it runs. SetupSurveyCustomDataGridView binds the four
 * combo columns to translated enum lists; three of the lists are given a filter. It then fetches
 * the grid's custom setting from the survey application, fills per-column tooltips and unit types,
 * and assigns that setting to the grid. Finally the constructor turns on adding and deleting rows,
 * which the designer part left off.
 */
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Forms.WpfControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class MeasurementTachymeterDataCtrl : UserControl
    {
        public MeasurementTachymeterDataCtrl()
        {
            InitializeComponent();

            // In design mode the method returns here, so the survey application instance is never
            // fetched. The grid keeps the designer state: the combo columns have no data sources
            // and rows cannot be added or deleted.
            if (UIHelper.IsInDesignModeStatic)
                return;

            SetupSurveyCustomDataGridView();

            // These lines replace the designer's false values, so adding and deleting rows is only
            // allowed at run time.
            dataGridMeasurementTachymeterData.AllowUserToAddRows = true;
            dataGridMeasurementTachymeterData.AllowUserToDeleteRows = true;
        }

        private void SetupSurveyCustomDataGridView()
        {
            SurveyApplication survey = WeakSingleton<SurveyApplication>.Instance;

            // Each combo column shows the "Name" property of a list item and stores its
            // "EnumObject" in the bound cell. The row's bound value, here "PointType", must equal
            // one of those objects; otherwise the DataGridView raises its DataError event for that
            // cell.
            ColumnPointType.DisplayMember = "Name";
            ColumnPointType.ValueMember = "EnumObject";
            ColumnPointType.DataSource = new TranslatedSurveyPointType();

            // The subtype, distance type and vertical angle type columns each get their own list
            // instance, so each one can carry its own filter.
            TranslatedSurveyMeasureSubType surveyMeasuredSubTypeHVTache = new TranslatedSurveyMeasureSubType();
            surveyMeasuredSubTypeHVTache.SetFilter(new System.Enum[] {
                (SurveyMeasureSubType.HzVertTachymeterMeasurement), 
                (SurveyMeasureSubType.HzTachymeterMeasurement)
            });
            ColumnSubType.DisplayMember = "Name";
            ColumnSubType.ValueMember = "EnumObject";
            ColumnSubType.DataSource = surveyMeasuredSubTypeHVTache;

            TranslatedSurveyMeasureElementType surveyMeasureElementTypeSD = new TranslatedSurveyMeasureElementType();
            surveyMeasureElementTypeSD.SetFilter(new System.Enum[] {
                (SurveyMeasureElementType.SlopedDistance), 
                (SurveyMeasureElementType.HorizontalDistance)
            });
            ColumnDistanceType.DisplayMember = "Name";
            ColumnDistanceType.ValueMember = "EnumObject";
            ColumnDistanceType.DataSource = surveyMeasureElementTypeSD;

            TranslatedSurveyMeasureElementType surveyMeasureElementTypeZenith = new TranslatedSurveyMeasureElementType();
            surveyMeasureElementTypeZenith.SetFilter( new System.Enum[] {
                (SurveyMeasureElementType.Zenith), 
                (SurveyMeasureElementType.Inclination),
                (SurveyMeasureElementType.Slope)
            } );
            ColumnVerticalAngleType.DisplayMember = "Name";
            ColumnVerticalAngleType.ValueMember = "EnumObject";
            ColumnVerticalAngleType.DataSource = surveyMeasureElementTypeZenith;

            // The setting is requested with the number 8 and this grid. The ToolTipText and
            // ColumnUnitType entries below are indexed by the column's Index, which comes from the
            // column's position in the designer AddRange. Reordering columns there moves each
            // entry to a different column. User reordering only changes DisplayIndex, so it does
            // not affect these entries.
            DataGridCustomSetting dataGridCustomSetting =
                        survey.DataObject.DataGridCustomSettings.GetDataGridCustomSetting(8, dataGridMeasurementTachymeterData);

            dataGridCustomSetting.ToolTipText[ColumnTargetHeight.Index] = Resources.MeasurementTachymeterDataColumnTargetHeight;
            dataGridCustomSetting.ToolTipText[ColumnDistance.Index] = Resources.MeasurementTachymeterDataColumnDistance;
            dataGridCustomSetting.ToolTipText[ColumnStandardDistance.Index] = Resources.MeasurementTachymeterDataColumnStandardDistance;
            dataGridCustomSetting.ToolTipText[ColumnLengthOffset.Index] = Resources.MeasurementTachymeterDataColumnLengthOffset;
            dataGridCustomSetting.ToolTipText[ColumnHzAngle.Index] = Resources.MeasurementTachymeterDataColumnHzAngle;
            dataGridCustomSetting.ToolTipText[ColumnStandardHzAngle.Index] = Resources.MeasurementTachymeterDataColumnStandardHzAngle;
            dataGridCustomSetting.ToolTipText[ColumnCrossOffset.Index] = Resources.MeasurementTachymeterDataColumnCrossOffset;
            dataGridCustomSetting.ToolTipText[ColumnVerticalAngle.Index] = Resources.MeasurementTachymeterDataColumnVerticalAngle;
            dataGridCustomSetting.ToolTipText[ColumnStandardVerticalAngle.Index] = Resources.MeasurementTachymeterDataColumnStandardVerticalAngle;
            dataGridCustomSetting.ToolTipText[ColumnHeightDifference.Index] = Resources.MeasurementTachymeterDataColumnHeightDifference;
            dataGridCustomSetting.ToolTipText[ColumnStandardHeightDifference.Index] = Resources.MeasurementTachymeterDataColumnStandardHeightDifference;

            // Target height and both offsets use Distance. Measured distance, height difference
            // and their deviations use MeasurementXYDistance. All angle columns and their
            // deviations use MeasurementAngle.
            dataGridCustomSetting.ColumnUnitType[ColumnTargetHeight.Index] = GridColumnUnitType.Distance;
            dataGridCustomSetting.ColumnUnitType[ColumnDistance.Index] = GridColumnUnitType.MeasurementXYDistance;
            dataGridCustomSetting.ColumnUnitType[ColumnStandardDistance.Index] = GridColumnUnitType.MeasurementXYDistance;
            dataGridCustomSetting.ColumnUnitType[ColumnLengthOffset.Index] = GridColumnUnitType.Distance;
            dataGridCustomSetting.ColumnUnitType[ColumnHzAngle.Index] = GridColumnUnitType.MeasurementAngle;
            dataGridCustomSetting.ColumnUnitType[ColumnStandardHzAngle.Index] = GridColumnUnitType.MeasurementAngle;
            dataGridCustomSetting.ColumnUnitType[ColumnCrossOffset.Index] = GridColumnUnitType.Distance;
            dataGridCustomSetting.ColumnUnitType[ColumnVerticalAngle.Index] = GridColumnUnitType.MeasurementAngle;
            dataGridCustomSetting.ColumnUnitType[ColumnStandardVerticalAngle.Index] = GridColumnUnitType.MeasurementAngle;
            dataGridCustomSetting.ColumnUnitType[ColumnHeightDifference.Index] = GridColumnUnitType.MeasurementXYDistance;
            dataGridCustomSetting.ColumnUnitType[ColumnStandardHeightDifference.Index] = GridColumnUnitType.MeasurementXYDistance;

            // The setting is assigned after both arrays are filled, so the grid receives a
            // complete setting.
            dataGridMeasurementTachymeterData.DataGridCustomSetting = dataGridCustomSetting;
        }
    }
}
