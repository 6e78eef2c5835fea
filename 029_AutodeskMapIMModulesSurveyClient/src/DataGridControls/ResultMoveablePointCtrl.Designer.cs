namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    partial class ResultMoveablePointCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultMoveablePointCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridMoveablePointResults = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWIEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGIEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVIEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZIEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWINorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGINorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVINorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZINorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaNorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnWIHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGIHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVIHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnZIHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNablaHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMoveablePointResults)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridMoveablePointResults
            // 
            this.dataGridMoveablePointResults.AllowUserToAddRows = false;
            this.dataGridMoveablePointResults.AllowUserToDeleteRows = false;
            this.dataGridMoveablePointResults.AllowUserToOrderColumns = true;
            this.dataGridMoveablePointResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridMoveablePointResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnWIEast,
            this.ColumnGIEast,
            this.ColumnVIEast,
            this.ColumnZIEast,
            this.ColumnNablaEast,
            this.ColumnWINorth,
            this.ColumnGINorth,
            this.ColumnVINorth,
            this.ColumnZINorth,
            this.ColumnNablaNorth,
            this.ColumnWIHeight,
            this.ColumnGIHeight,
            this.ColumnVIHeight,
            this.ColumnZIHeight,
            this.ColumnNablaHeight});
            resources.ApplyResources(this.dataGridMoveablePointResults, "dataGridMoveablePointResults");
            this.dataGridMoveablePointResults.FidPropertyName = "FID";
            this.dataGridMoveablePointResults.Name = "dataGridMoveablePointResults";
            this.dataGridMoveablePointResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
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
            this.ColumnIdentifier.ReadOnly = true;
            // 
            // ColumnWIEast
            // 
            this.ColumnWIEast.DataPropertyName = "EWi";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = null;
            this.ColumnWIEast.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnWIEast, "ColumnWIEast");
            this.ColumnWIEast.Name = "ColumnWIEast";
            this.ColumnWIEast.ReadOnly = true;
            // 
            // ColumnGIEast
            // 
            this.ColumnGIEast.DataPropertyName = "EGi";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N2";
            this.ColumnGIEast.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnGIEast, "ColumnGIEast");
            this.ColumnGIEast.Name = "ColumnGIEast";
            this.ColumnGIEast.ReadOnly = true;
            // 
            // ColumnVIEast
            // 
            this.ColumnVIEast.DataPropertyName = "EVi";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N2";
            this.ColumnVIEast.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnVIEast, "ColumnVIEast");
            this.ColumnVIEast.Name = "ColumnVIEast";
            this.ColumnVIEast.ReadOnly = true;
            // 
            // ColumnZIEast
            // 
            this.ColumnZIEast.DataPropertyName = "EZi";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N0";
            this.ColumnZIEast.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnZIEast, "ColumnZIEast");
            this.ColumnZIEast.Name = "ColumnZIEast";
            this.ColumnZIEast.ReadOnly = true;
            // 
            // ColumnNablaEast
            // 
            this.ColumnNablaEast.DataPropertyName = "ENabla";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N2";
            this.ColumnNablaEast.DefaultCellStyle = dataGridViewCellStyle9;
            this.ColumnNablaEast.DividerWidth = 3;
            resources.ApplyResources(this.ColumnNablaEast, "ColumnNablaEast");
            this.ColumnNablaEast.Name = "ColumnNablaEast";
            this.ColumnNablaEast.ReadOnly = true;
            // 
            // ColumnWINorth
            // 
            this.ColumnWINorth.DataPropertyName = "NWi";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N2";
            dataGridViewCellStyle10.NullValue = null;
            this.ColumnWINorth.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.ColumnWINorth, "ColumnWINorth");
            this.ColumnWINorth.Name = "ColumnWINorth";
            this.ColumnWINorth.ReadOnly = true;
            // 
            // ColumnGINorth
            // 
            this.ColumnGINorth.DataPropertyName = "NGi";
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle11.Format = "N2";
            this.ColumnGINorth.DefaultCellStyle = dataGridViewCellStyle11;
            resources.ApplyResources(this.ColumnGINorth, "ColumnGINorth");
            this.ColumnGINorth.Name = "ColumnGINorth";
            this.ColumnGINorth.ReadOnly = true;
            // 
            // ColumnVINorth
            // 
            this.ColumnVINorth.DataPropertyName = "NVi";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "N2";
            this.ColumnVINorth.DefaultCellStyle = dataGridViewCellStyle12;
            resources.ApplyResources(this.ColumnVINorth, "ColumnVINorth");
            this.ColumnVINorth.Name = "ColumnVINorth";
            this.ColumnVINorth.ReadOnly = true;
            // 
            // ColumnZINorth
            // 
            this.ColumnZINorth.DataPropertyName = "NZi";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Format = "N0";
            this.ColumnZINorth.DefaultCellStyle = dataGridViewCellStyle13;
            resources.ApplyResources(this.ColumnZINorth, "ColumnZINorth");
            this.ColumnZINorth.Name = "ColumnZINorth";
            this.ColumnZINorth.ReadOnly = true;
            // 
            // ColumnNablaNorth
            // 
            this.ColumnNablaNorth.DataPropertyName = "NNabla";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle14.Format = "N2";
            this.ColumnNablaNorth.DefaultCellStyle = dataGridViewCellStyle14;
            this.ColumnNablaNorth.DividerWidth = 3;
            resources.ApplyResources(this.ColumnNablaNorth, "ColumnNablaNorth");
            this.ColumnNablaNorth.Name = "ColumnNablaNorth";
            this.ColumnNablaNorth.ReadOnly = true;
            // 
            // ColumnWIHeight
            // 
            this.ColumnWIHeight.DataPropertyName = "HWi";
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle17.Format = "N2";
            this.ColumnWIHeight.DefaultCellStyle = dataGridViewCellStyle17;
            resources.ApplyResources(this.ColumnWIHeight, "ColumnWIHeight");
            this.ColumnWIHeight.Name = "ColumnWIHeight";
            this.ColumnWIHeight.ReadOnly = true;
            // 
            // ColumnGIHeight
            // 
            this.ColumnGIHeight.DataPropertyName = "HGi";
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle18.Format = "N2";
            this.ColumnGIHeight.DefaultCellStyle = dataGridViewCellStyle18;
            resources.ApplyResources(this.ColumnGIHeight, "ColumnGIHeight");
            this.ColumnGIHeight.Name = "ColumnGIHeight";
            this.ColumnGIHeight.ReadOnly = true;
            // 
            // ColumnVIHeight
            // 
            this.ColumnVIHeight.DataPropertyName = "HVi";
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle19.Format = "N2";
            this.ColumnVIHeight.DefaultCellStyle = dataGridViewCellStyle19;
            resources.ApplyResources(this.ColumnVIHeight, "ColumnVIHeight");
            this.ColumnVIHeight.Name = "ColumnVIHeight";
            this.ColumnVIHeight.ReadOnly = true;
            // 
            // ColumnZIHeight
            // 
            this.ColumnZIHeight.DataPropertyName = "HZi";
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle20.Format = "N0";
            this.ColumnZIHeight.DefaultCellStyle = dataGridViewCellStyle20;
            resources.ApplyResources(this.ColumnZIHeight, "ColumnZIHeight");
            this.ColumnZIHeight.Name = "ColumnZIHeight";
            this.ColumnZIHeight.ReadOnly = true;
            // 
            // ColumnNablaHeight
            // 
            this.ColumnNablaHeight.DataPropertyName = "HNabla";
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle21.Format = "N2";
            this.ColumnNablaHeight.DefaultCellStyle = dataGridViewCellStyle21;
            resources.ApplyResources(this.ColumnNablaHeight, "ColumnNablaHeight");
            this.ColumnNablaHeight.Name = "ColumnNablaHeight";
            this.ColumnNablaHeight.ReadOnly = true;
            // 
            // ResultMoveablePointCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridMoveablePointResults);
            this.Name = "ResultMoveablePointCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridMoveablePointResults)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        internal CustomDataGrid.DataGridViewSurveyCustom dataGridMoveablePointResults;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWIEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGIEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVIEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZIEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWINorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGINorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVINorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZINorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaNorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnWIHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGIHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVIHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnZIHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNablaHeight;


    }
}
