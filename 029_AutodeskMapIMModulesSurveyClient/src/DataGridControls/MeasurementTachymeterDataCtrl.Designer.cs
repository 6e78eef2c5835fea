namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    partial class MeasurementTachymeterDataCtrl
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColIdentifier = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementTachymeterDataCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnFieldCode = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnTargetHeight = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnDistance = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnStandardDistance = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnLengthOffset = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnHzAngle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnStandardHzAngle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnCrossOffset = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnVerticalAngle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnStandardVerticalAngle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnHeightDifference = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyleColumnStandardHeightDifference = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridMeasurementTachymeterData = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFieldCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPointType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnSubType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnActive = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ColumnTargetHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDistanceType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnStandardDistance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLengthOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStandardHzAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCrossOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVerticalAngleType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnVerticalAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStandardVerticalAngle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeightDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStandardHeightDifference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTachymeterData)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridMeasurementTachymeterData
            // 
            this.dataGridMeasurementTachymeterData.AllowUserToAddRows = false;
            this.dataGridMeasurementTachymeterData.AllowUserToDeleteRows = false;
            this.dataGridMeasurementTachymeterData.AllowUserToOrderColumns = true;
            this.dataGridMeasurementTachymeterData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridMeasurementTachymeterData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnFieldCode,
            this.ColumnPointType,
            this.ColumnSubType,
            this.ColumnActive,
            this.ColumnTargetHeight,
            this.ColumnDistance,
            this.ColumnDistanceType,
            this.ColumnStandardDistance,
            this.ColumnLengthOffset,
            this.ColumnHzAngle,
            this.ColumnStandardHzAngle,
            this.ColumnCrossOffset,
            this.ColumnVerticalAngleType,
            this.ColumnVerticalAngle,
            this.ColumnStandardVerticalAngle,
            this.ColumnHeightDifference,
            this.ColumnStandardHeightDifference});
            resources.ApplyResources(this.dataGridMeasurementTachymeterData, "dataGridMeasurementTachymeterData");
            this.dataGridMeasurementTachymeterData.FidPropertyName = "FID";
            this.dataGridMeasurementTachymeterData.Name = "dataGridMeasurementTachymeterData";
            this.dataGridMeasurementTachymeterData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // ColumnIdentifier
            // 
            this.ColumnIdentifier.DataPropertyName = "Identifier";
            dataGridViewCellStyleColIdentifier.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnIdentifier.DefaultCellStyle = dataGridViewCellStyleColIdentifier;
            this.ColumnIdentifier.DividerWidth = 3;
            this.ColumnIdentifier.Frozen = true;
            resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
            this.ColumnIdentifier.Name = "ColumnIdentifier";
            // 
            // ColumnFieldCode
            // 
            this.ColumnFieldCode.DataPropertyName = "FieldCode";
            dataGridViewCellStyleColumnFieldCode.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnFieldCode.DefaultCellStyle = dataGridViewCellStyleColumnFieldCode;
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
            // ColumnSubType
            // 
            this.ColumnSubType.DataPropertyName = "MeasureSubType";
            resources.ApplyResources(this.ColumnSubType, "ColumnSubType");
            this.ColumnSubType.Name = "ColumnSubType";
            this.ColumnSubType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnActive
            // 
            this.ColumnActive.DataPropertyName = "Active";
            resources.ApplyResources(this.ColumnActive, "ColumnActive");
            this.ColumnActive.Name = "ColumnActive";
            this.ColumnActive.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnActive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnTargetHeight
            // 
            this.ColumnTargetHeight.DataPropertyName = "TargetHeight";
            dataGridViewCellStyleColumnTargetHeight.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnTargetHeight.Format = "N3";
            dataGridViewCellStyleColumnTargetHeight.NullValue = null;
            this.ColumnTargetHeight.DefaultCellStyle = dataGridViewCellStyleColumnTargetHeight;
            this.ColumnTargetHeight.DividerWidth = 3;
            resources.ApplyResources(this.ColumnTargetHeight, "ColumnTargetHeight");
            this.ColumnTargetHeight.Name = "ColumnTargetHeight";
            // 
            // ColumnDistance
            // 
            this.ColumnDistance.DataPropertyName = "DistanceMeasured";
            dataGridViewCellStyleColumnDistance.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnDistance.Format = "N3";
            this.ColumnDistance.DefaultCellStyle = dataGridViewCellStyleColumnDistance;
            resources.ApplyResources(this.ColumnDistance, "ColumnDistance");
            this.ColumnDistance.Name = "ColumnDistance";
            // 
            // ColumnDistanceType
            // 
            this.ColumnDistanceType.DataPropertyName = "DistanceType";
            resources.ApplyResources(this.ColumnDistanceType, "ColumnDistanceType");
            this.ColumnDistanceType.Name = "ColumnDistanceType";
            this.ColumnDistanceType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnDistanceType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnStandardDistance
            // 
            this.ColumnStandardDistance.DataPropertyName = "StandardDeviationDistance";
            dataGridViewCellStyleColumnStandardDistance.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnStandardDistance.Format = "N4";
            this.ColumnStandardDistance.DefaultCellStyle = dataGridViewCellStyleColumnStandardDistance;
            resources.ApplyResources(this.ColumnStandardDistance, "ColumnStandardDistance");
            this.ColumnStandardDistance.Name = "ColumnStandardDistance";
            // 
            // ColumnLengthOffset
            // 
            this.ColumnLengthOffset.DataPropertyName = "LengthOffset";
            dataGridViewCellStyleColumnLengthOffset.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnLengthOffset.Format = "N3";
            this.ColumnLengthOffset.DefaultCellStyle = dataGridViewCellStyleColumnLengthOffset;
            this.ColumnLengthOffset.DividerWidth = 3;
            resources.ApplyResources(this.ColumnLengthOffset, "ColumnLengthOffset");
            this.ColumnLengthOffset.Name = "ColumnLengthOffset";
            // 
            // ColumnHzAngle
            // 
            this.ColumnHzAngle.DataPropertyName = "HzAngleMeasured";
            dataGridViewCellStyleColumnHzAngle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnHzAngle.Format = "N3";
            this.ColumnHzAngle.DefaultCellStyle = dataGridViewCellStyleColumnHzAngle;
            resources.ApplyResources(this.ColumnHzAngle, "ColumnHzAngle");
            this.ColumnHzAngle.Name = "ColumnHzAngle";
            // 
            // ColumnStandardHzAngle
            // 
            this.ColumnStandardHzAngle.DataPropertyName = "StandardHzAngle";
            dataGridViewCellStyleColumnStandardHzAngle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnStandardHzAngle.Format = "N4";
            this.ColumnStandardHzAngle.DefaultCellStyle = dataGridViewCellStyleColumnStandardHzAngle;
            resources.ApplyResources(this.ColumnStandardHzAngle, "ColumnStandardHzAngle");
            this.ColumnStandardHzAngle.Name = "ColumnStandardHzAngle";
            // 
            // ColumnCrossOffset
            // 
            this.ColumnCrossOffset.DataPropertyName = "CrossOffset";
            dataGridViewCellStyleColumnCrossOffset.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnCrossOffset.Format = "N3";
            this.ColumnCrossOffset.DefaultCellStyle = dataGridViewCellStyleColumnCrossOffset;
            this.ColumnCrossOffset.DividerWidth = 3;
            resources.ApplyResources(this.ColumnCrossOffset, "ColumnCrossOffset");
            this.ColumnCrossOffset.Name = "ColumnCrossOffset";
            // 
            // ColumnVerticalAngleType
            // 
            this.ColumnVerticalAngleType.DataPropertyName = "VAngleType";
            resources.ApplyResources(this.ColumnVerticalAngleType, "ColumnVerticalAngleType");
            this.ColumnVerticalAngleType.Name = "ColumnVerticalAngleType";
            this.ColumnVerticalAngleType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnVerticalAngleType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColumnVerticalAngle
            // 
            this.ColumnVerticalAngle.DataPropertyName = "VAngleMeasured";
            dataGridViewCellStyleColumnVerticalAngle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnVerticalAngle.Format = "N3";
            this.ColumnVerticalAngle.DefaultCellStyle = dataGridViewCellStyleColumnVerticalAngle;
            resources.ApplyResources(this.ColumnVerticalAngle, "ColumnVerticalAngle");
            this.ColumnVerticalAngle.Name = "ColumnVerticalAngle";
            // 
            // ColumnStandardVerticalAngle
            // 
            this.ColumnStandardVerticalAngle.DataPropertyName = "StandardVAngle";
            dataGridViewCellStyleColumnStandardVerticalAngle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnStandardVerticalAngle.Format = "N4";
            this.ColumnStandardVerticalAngle.DefaultCellStyle = dataGridViewCellStyleColumnStandardVerticalAngle;
            this.ColumnStandardVerticalAngle.DividerWidth = 3;
            resources.ApplyResources(this.ColumnStandardVerticalAngle, "ColumnStandardVerticalAngle");
            this.ColumnStandardVerticalAngle.Name = "ColumnStandardVerticalAngle";
            // 
            // ColumnHeightDifference
            // 
            this.ColumnHeightDifference.DataPropertyName = "HeightDifferenceMeasured";
            dataGridViewCellStyleColumnHeightDifference.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnHeightDifference.Format = "N3";
            this.ColumnHeightDifference.DefaultCellStyle = dataGridViewCellStyleColumnHeightDifference;
            resources.ApplyResources(this.ColumnHeightDifference, "ColumnHeightDifference");
            this.ColumnHeightDifference.Name = "ColumnHeightDifference";
            // 
            // ColumnStandardHeightDifference
            // 
            this.ColumnStandardHeightDifference.DataPropertyName = "StandardHeightDifference";
            dataGridViewCellStyleColumnStandardHeightDifference.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyleColumnStandardHeightDifference.Format = "N4";
            this.ColumnStandardHeightDifference.DefaultCellStyle = dataGridViewCellStyleColumnStandardHeightDifference;
            resources.ApplyResources(this.ColumnStandardHeightDifference, "ColumnStandardHeightDifference");
            this.ColumnStandardHeightDifference.Name = "ColumnStandardHeightDifference";
            // 
            // MeasurementTachymeterDataCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridMeasurementTachymeterData);
            this.Name = "MeasurementTachymeterDataCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMeasurementTachymeterData)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal CustomDataGrid.DataGridViewSurveyCustom dataGridMeasurementTachymeterData;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFieldCode;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnPointType;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnSubType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnActive;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTargetHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDistance;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnDistanceType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStandardDistance;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnLengthOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStandardHzAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCrossOffset;
        private System.Windows.Forms.DataGridViewComboBoxColumn ColumnVerticalAngleType;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVerticalAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStandardVerticalAngle;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeightDifference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStandardHeightDifference;
    }
}
