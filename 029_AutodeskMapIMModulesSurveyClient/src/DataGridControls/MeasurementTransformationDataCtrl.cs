/*
 * Builds a runtime-only grid of measured east, north and height values with their standard
 * deviations. The constructor first applies the designer layout. Outside design mode it then binds
 * the point-type combo column to translated point types, fetches the custom grid setting for key
 * 10, fills in tooltips and unit types by column index, and hands that setting to the grid. Last,
 * it allows adding and deleting rows, which the designer turned off.
 */
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Forms.WpfControls;
using System;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
  public partial class MeasurementTransformationDataCtrl : System.Windows.Forms.UserControl
  {
    public MeasurementTransformationDataCtrl()
    {
      InitializeComponent();

      // Only customize/setup this control when not in design mode.
      if (UIHelper.IsInDesignModeStatic)
      {
        // Returning here skips all runtime setup, so in the designer the rows stay locked and the
        // survey singleton is never read.
        return;
      }

      SetupSurveyCustomDataGridView();

      // This overrides the designer's false values. It runs only at runtime, after the grid
      // setting is attached.
      dataGridMeasurementTransformationData.AllowUserToAddRows = true;
      dataGridMeasurementTransformationData.AllowUserToDeleteRows = true;
    }

    private void SetupSurveyCustomDataGridView()
    {
      var surveyApplication = WeakSingleton<SurveyApplication>.Instance;

      // Each combo item shows its Name and stores its EnumObject. That stored value must match the
      // type of the bound PointType property.
      ColumnPointType.DisplayMember = "Name";
      ColumnPointType.ValueMember = "EnumObject";
      ColumnPointType.DataSource = new TranslatedSurveyPointType();

      // The entries below are keyed by ColumnX.Index, which follows the order given to
      // Columns.AddRange in InitializeComponent. Reordering the columns there still keeps them in
      // step.
      DataGridCustomSetting objDataGridCustomSetting = surveyApplication.DataObject.DataGridCustomSettings
        .GetDataGridCustomSetting(10, dataGridMeasurementTransformationData);

      //Set Tool tip text 
      objDataGridCustomSetting.ToolTipText[ColumnEastMeasured.Index]            = Resources.MeasurementTransformationDataColumnEastMeasured;
      objDataGridCustomSetting.ToolTipText[ColumnEastStandardDeviation.Index]   = Resources.MeasurementTransformationDataColumnEastStandardDeviation;
      objDataGridCustomSetting.ToolTipText[ColumnNorthMeasured.Index]           = Resources.MeasurementTransformationDataColumnNorthMeasured;
      objDataGridCustomSetting.ToolTipText[ColumnNorthStandardDeviation.Index]  = Resources.MeasurementTransformationDataColumnNorthStandardDeviation;
      objDataGridCustomSetting.ToolTipText[ColumnHeightMeasured.Index]          = Resources.MeasurementTransformationDataColumnHeightMeasured;
      objDataGridCustomSetting.ToolTipText[ColumnHeightStandardDeviation.Index] = Resources.MeasurementTransformationDataColumnHeightStandardDeviation;

      //Set unit type column wise
      objDataGridCustomSetting.ColumnUnitType[ColumnEastMeasured.Index]            = GridColumnUnitType.NORMALVALUE;
      objDataGridCustomSetting.ColumnUnitType[ColumnEastStandardDeviation.Index]   = GridColumnUnitType.NORMALVALUE;
      objDataGridCustomSetting.ColumnUnitType[ColumnNorthMeasured.Index]           = GridColumnUnitType.NORMALVALUE;
      objDataGridCustomSetting.ColumnUnitType[ColumnNorthStandardDeviation.Index]  = GridColumnUnitType.NORMALVALUE;
      objDataGridCustomSetting.ColumnUnitType[ColumnHeightMeasured.Index]          = GridColumnUnitType.NORMALVALUE;
      objDataGridCustomSetting.ColumnUnitType[ColumnHeightStandardDeviation.Index] = GridColumnUnitType.NORMALVALUE;

      dataGridMeasurementTransformationData.DataGridCustomSetting = objDataGridCustomSetting;
    }
  }
}
