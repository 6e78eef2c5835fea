namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    partial class CoordinateAltimetryMoveablePointsCtrl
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

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinateAltimetryMoveablePointsCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridAltimetryMoveablePoints = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStdH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSourceDocument = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSourceFeatureClass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridAltimetryMoveablePoints)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridAltimetryMoveablePoints
            // 
            this.dataGridAltimetryMoveablePoints.AllowUserToAddRows = false;
            this.dataGridAltimetryMoveablePoints.AllowUserToDeleteRows = false;
            this.dataGridAltimetryMoveablePoints.AllowUserToOrderColumns = true;
            this.dataGridAltimetryMoveablePoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridAltimetryMoveablePoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnEast,
            this.ColumnNorth,
            this.ColumnHeight,
            this.ColumnStdH,
            this.ColumnSourceDocument,
            this.ColumnSourceFeatureClass});
            resources.ApplyResources(this.dataGridAltimetryMoveablePoints, "dataGridAltimetryMoveablePoints");
            this.dataGridAltimetryMoveablePoints.FidPropertyName = "FID";
            this.dataGridAltimetryMoveablePoints.Name = "dataGridAltimetryMoveablePoints";
            this.dataGridAltimetryMoveablePoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // ColumnIdentifier
            // 
            this.ColumnIdentifier.DataPropertyName = "Identifier";
            resources.ApplyResources(this.ColumnIdentifier, "ColumnIdentifier");
            this.ColumnIdentifier.Name = "ColumnIdentifier";
            this.ColumnIdentifier.ReadOnly = true;
            // 
            // ColumnEast
            // 
            this.ColumnEast.DataPropertyName = "E";
            dataGridViewCellStyle1.Format = "N4";
            dataGridViewCellStyle1.NullValue = null;
            this.ColumnEast.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.ColumnEast, "ColumnEast");
            this.ColumnEast.Name = "ColumnEast";
            this.ColumnEast.ReadOnly = true;
            // 
            // ColumnNorth
            // 
            this.ColumnNorth.DataPropertyName = "N";
            dataGridViewCellStyle2.Format = "N4";
            this.ColumnNorth.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnNorth, "ColumnNorth");
            this.ColumnNorth.Name = "ColumnNorth";
            this.ColumnNorth.ReadOnly = true;
            // 
            // ColumnHeight
            // 
            this.ColumnHeight.DataPropertyName = "H";
            dataGridViewCellStyle3.Format = "N4";
            this.ColumnHeight.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnHeight, "ColumnHeight");
            this.ColumnHeight.Name = "ColumnHeight";
            // 
            // ColumnStdH
            // 
            this.ColumnStdH.DataPropertyName = "StdH";
            dataGridViewCellStyle4.Format = "N2";
            dataGridViewCellStyle4.NullValue = null;
            this.ColumnStdH.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnStdH, "ColumnStdH");
            this.ColumnStdH.Name = "ColumnStdH";
            // 
            // ColumnSourceDocument
            // 
            this.ColumnSourceDocument.DataPropertyName = "DocumentName";
            resources.ApplyResources(this.ColumnSourceDocument, "ColumnSourceDocument");
            this.ColumnSourceDocument.Name = "ColumnSourceDocument";
            this.ColumnSourceDocument.ReadOnly = true;
            // 
            // ColumnSourceFeatureClass
            // 
            this.ColumnSourceFeatureClass.DataPropertyName = "FeatureClassName";
            resources.ApplyResources(this.ColumnSourceFeatureClass, "ColumnSourceFeatureClass");
            this.ColumnSourceFeatureClass.Name = "ColumnSourceFeatureClass";
            this.ColumnSourceFeatureClass.ReadOnly = true;
            // 
            // CoordinateAltimetryMoveablePointsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridAltimetryMoveablePoints);
            this.Name = "CoordinateAltimetryMoveablePointsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridAltimetryMoveablePoints)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        internal CustomDataGrid.DataGridViewSurveyCustom dataGridAltimetryMoveablePoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStdH;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSourceDocument;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSourceFeatureClass;
    }
}
