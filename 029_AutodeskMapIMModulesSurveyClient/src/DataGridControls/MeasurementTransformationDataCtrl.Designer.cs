using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
  partial class MeasurementTransformationDataCtrl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementTransformationDataCtrl));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
      this.dataGridMeasurementTransformationData = new CustomDataGrid.DataGridViewSurveyCustom();
      this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnPointType = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.ColumnActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.ColumnEastMeasured = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnEastStandardDeviation = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnNorthMeasured = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnNorthStandardDeviation = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnHeightMeasured = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ColumnHeightStandardDeviation = new System.Windows.Forms.DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTransformationData)).BeginInit();
      this.SuspendLayout();
      // 
      // dataGridMeasurementTransformationData
      // 
      this.dataGridMeasurementTransformationData.AllowUserToAddRows = false;
      this.dataGridMeasurementTransformationData.AllowUserToDeleteRows = false;
      this.dataGridMeasurementTransformationData.AllowUserToOrderColumns = true;
      this.dataGridMeasurementTransformationData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridMeasurementTransformationData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnPointType,
            this.ColumnActive,
            this.ColumnEastMeasured,
            this.ColumnEastStandardDeviation,
            this.ColumnNorthMeasured,
            this.ColumnNorthStandardDeviation,
            this.ColumnHeightMeasured,
            this.ColumnHeightStandardDeviation});
      resources.ApplyResources(this.dataGridMeasurementTransformationData, "dataGridMeasurementTransformationData");
      this.dataGridMeasurementTransformationData.FidPropertyName = "FID";
      this.dataGridMeasurementTransformationData.Name = "dataGridMeasurementTransformationData";
      this.dataGridMeasurementTransformationData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      // 
      // ColumnIdentifier
      // 
      this.ColumnIdentifier.DataPropertyName = "Identifier";
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      this.ColumnIdentifier.DefaultCellStyle = dataGridViewCellStyle1;
      this.ColumnIdentifier.DividerWidth = 3;
      this.ColumnIdentifier.Frozen = true;
      resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
      this.ColumnIdentifier.Name = "ColumnIdentifier";
      // 
      // ColumnFieldCode
      // 
      this.ColumnFieldCode.DataPropertyName = "FieldCode";
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      this.ColumnFieldCode.DefaultCellStyle = dataGridViewCellStyle2;
      resources.ApplyResources(this.ColumnFieldCode, "ColumnFieldCode");
      this.ColumnFieldCode.Name = "ColumnFieldCode";
      // 
      // ColumnPointType
      // 
      this.ColumnPointType.DataPropertyName = "PointType";
      resources.ApplyResources(this.ColumnPointType, "ColumnPointType");
      this.ColumnPointType.Name = "ColumnPointType";
      this.ColumnPointType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.ColumnPointType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      // 
      // ColumnActive
      // 
      this.ColumnActive.DataPropertyName = "Active";
      resources.ApplyResources(this.ColumnActive, "ColumnActive");
      this.ColumnActive.Name = "ColumnActive";
      this.ColumnActive.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.ColumnActive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      // 
      // ColumnEastMeasured
      // 
      this.ColumnEastMeasured.DataPropertyName = "EastMeasured";
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle3.Format = "N3";
      dataGridViewCellStyle3.NullValue = null;
      this.ColumnEastMeasured.DefaultCellStyle = dataGridViewCellStyle3;
      resources.ApplyResources(this.ColumnEastMeasured, "ColumnEastMeasured");
      this.ColumnEastMeasured.Name = "ColumnEastMeasured";
      // 
      // ColumnEastStandardDeviation
      // 
      this.ColumnEastStandardDeviation.DataPropertyName = "EastStandardDeviation";
      dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle4.Format = "N4";
      this.ColumnEastStandardDeviation.DefaultCellStyle = dataGridViewCellStyle4;
      resources.ApplyResources(this.ColumnEastStandardDeviation, "ColumnEastStandardDeviation");
      this.ColumnEastStandardDeviation.Name = "ColumnEastStandardDeviation";
      // 
      // ColumnNorthMeasured
      // 
      this.ColumnNorthMeasured.DataPropertyName = "NorthMeasured";
      dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle5.Format = "N3";
      this.ColumnNorthMeasured.DefaultCellStyle = dataGridViewCellStyle5;
      resources.ApplyResources(this.ColumnNorthMeasured, "ColumnNorthMeasured");
      this.ColumnNorthMeasured.Name = "ColumnNorthMeasured";
      // 
      // ColumnNorthStandardDeviation
      // 
      this.ColumnNorthStandardDeviation.DataPropertyName = "NorthStandardDeviation";
      dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle6.Format = "N4";
      this.ColumnNorthStandardDeviation.DefaultCellStyle = dataGridViewCellStyle6;
      resources.ApplyResources(this.ColumnNorthStandardDeviation, "ColumnNorthStandardDeviation");
      this.ColumnNorthStandardDeviation.Name = "ColumnNorthStandardDeviation";
      // 
      // ColumnHeightMeasured
      // 
      this.ColumnHeightMeasured.DataPropertyName = "HeightMeasured";
      dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle7.Format = "N3";
      this.ColumnHeightMeasured.DefaultCellStyle = dataGridViewCellStyle7;
      resources.ApplyResources(this.ColumnHeightMeasured, "ColumnHeightMeasured");
      this.ColumnHeightMeasured.Name = "ColumnHeightMeasured";
      // 
      // ColumnHeightStandardDeviation
      // 
      this.ColumnHeightStandardDeviation.DataPropertyName = "HeightStandardDeviation";
      dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle8.Format = "N4";
      this.ColumnHeightStandardDeviation.DefaultCellStyle = dataGridViewCellStyle8;
      resources.ApplyResources(this.ColumnHeightStandardDeviation, "ColumnHeightStandardDeviation");
      this.ColumnHeightStandardDeviation.Name = "ColumnHeightStandardDeviation";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataGridMeasurementTransformationData);
      this.Name = "MeasurementTransformationDataCtrl";
      ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTransformationData)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    internal CustomDataGrid.DataGridViewSurveyCustom dataGridMeasurementTransformationData;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFieldCode;
    private System.Windows.Forms.DataGridViewComboBoxColumn ColumnPointType;
    private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnActive;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEastMeasured;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEastStandardDeviation;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorthMeasured;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorthStandardDeviation;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeightMeasured;
    private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeightStandardDeviation;

  }
}
