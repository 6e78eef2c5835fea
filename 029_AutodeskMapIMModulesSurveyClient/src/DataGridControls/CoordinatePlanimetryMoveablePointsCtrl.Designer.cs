namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    partial class CoordinatePlanimetryMoveablePointsCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinatePlanimetryMoveablePointsCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridPlanimetryMoveablePoints = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.ColumnIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEast = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNorth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStdE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStdN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSourceDocument = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSourceFeatureClass = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPlanimetryMoveablePoints)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridPlanimetryMoveablePoints
            // 
            this.dataGridPlanimetryMoveablePoints.AllowUserToAddRows = false;
            this.dataGridPlanimetryMoveablePoints.AllowUserToDeleteRows = false;
            this.dataGridPlanimetryMoveablePoints.AllowUserToOrderColumns = true;
            this.dataGridPlanimetryMoveablePoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridPlanimetryMoveablePoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIdentifier,
            this.ColumnEast,
            this.ColumnNorth,
            this.ColumnHeight,
            this.ColumnStdE,
            this.ColumnStdN,
            this.ColumnSourceDocument,
            this.ColumnSourceFeatureClass});
            resources.ApplyResources(this.dataGridPlanimetryMoveablePoints, "dataGridPlanimetryMoveablePoints");
            this.dataGridPlanimetryMoveablePoints.FidPropertyName = "FID";
            this.dataGridPlanimetryMoveablePoints.Name = "dataGridPlanimetryMoveablePoints";
            this.dataGridPlanimetryMoveablePoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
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
            // 
            // ColumnNorth
            // 
            this.ColumnNorth.DataPropertyName = "N";
            dataGridViewCellStyle2.Format = "N4";
            dataGridViewCellStyle2.NullValue = null;
            this.ColumnNorth.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnNorth, "ColumnNorth");
            this.ColumnNorth.Name = "ColumnNorth";
            // 
            // ColumnHeight
            // 
            this.ColumnHeight.DataPropertyName = "H";
            dataGridViewCellStyle3.Format = "N4";
            this.ColumnHeight.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnHeight, "ColumnHeight");
            this.ColumnHeight.Name = "ColumnHeight";
            this.ColumnHeight.ReadOnly = true;
            // 
            // ColumnStdE
            // 
            this.ColumnStdE.DataPropertyName = "StdE";
            dataGridViewCellStyle4.Format = "N4";
            dataGridViewCellStyle4.NullValue = null;
            this.ColumnStdE.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnStdE, "ColumnStdE");
            this.ColumnStdE.Name = "ColumnStdE";
            // 
            // ColumnStdN
            // 
            this.ColumnStdN.DataPropertyName = "StdN";
            dataGridViewCellStyle5.Format = "N4";
            dataGridViewCellStyle5.NullValue = null;
            this.ColumnStdN.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnStdN, "ColumnStdN");
            this.ColumnStdN.Name = "ColumnStdN";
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
            // CoordinatePlanimetryMoveablePointsCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridPlanimetryMoveablePoints);
            this.Name = "CoordinatePlanimetryMoveablePointsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPlanimetryMoveablePoints)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        internal CustomDataGrid.DataGridViewSurveyCustom dataGridPlanimetryMoveablePoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnEast;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNorth;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHeight;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStdE;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnStdN;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSourceDocument;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSourceFeatureClass;
    }
}
