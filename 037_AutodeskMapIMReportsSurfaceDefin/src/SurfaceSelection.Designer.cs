namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    partial class SurfaceSelection
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbLines;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbJob;
        private System.Windows.Forms.Button btnSelectSurface;
        private System.Windows.Forms.CheckBox chbReversePoints;
        private Autodesk.Map.IM.FeatureSearch.FeatureSearchControl ggPFCSurface;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbReport;
        private System.Windows.Forms.Button btnHelp;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SurfaceSelection));
            this.label1 = new System.Windows.Forms.Label();
            this.cmbLines = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbJob = new System.Windows.Forms.ComboBox();
            this.btnSelectSurface = new System.Windows.Forms.Button();
            this.chbReversePoints = new System.Windows.Forms.CheckBox();
            this.ggPFCSurface = new Autodesk.Map.IM.FeatureSearch.FeatureSearchControl();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbReport = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbLines
            // 
            this.cmbLines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbLines, "cmbLines");
            this.cmbLines.Name = "cmbLines";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click_1);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbJob
            // 
            this.cmbJob.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbJob, "cmbJob");
            this.cmbJob.Name = "cmbJob";
            // 
            // btnSelectSurface
            // 
            resources.ApplyResources(this.btnSelectSurface, "btnSelectSurface");
            this.btnSelectSurface.Name = "btnSelectSurface";
            this.btnSelectSurface.Click += new System.EventHandler(this.btnSelectSurface_Click);
            // 
            // chbReversePoints
            // 
            resources.ApplyResources(this.chbReversePoints, "chbReversePoints");
            this.chbReversePoints.Name = "chbReversePoints";
            // 
            // ggPFCSurface
            // 
            this.ggPFCSurface.Connection = null;
            resources.ApplyResources(this.ggPFCSurface, "ggPFCSurface");
            this.ggPFCSurface.Name = "ggPFCSurface";
            this.ggPFCSurface.SelectedGeometry = null;
            this.ggPFCSurface.WorkingDirectory = "";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbReport
            // 
            this.cmbReport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbReport, "cmbReport");
            this.cmbReport.Name = "cmbReport";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // SurfaceSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(Autodesk.Map.IM.Forms.ControlHiPPIHelper.StandardDPIX, Autodesk.Map.IM.Forms.ControlHiPPIHelper.StandardDPIY);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbReport);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ggPFCSurface);
            this.Controls.Add(this.chbReversePoints);
            this.Controls.Add(this.btnSelectSurface);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.cmbJob);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbLines);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Name = "SurfaceSelection";
            this.Load += new System.EventHandler(this.SurfaceSelection_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
