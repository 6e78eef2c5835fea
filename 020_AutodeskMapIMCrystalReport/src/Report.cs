/*
 * A modal form that loads a Crystal Reports file into a ReportDocument when it is constructed and
 * shows it in a viewer filling the whole form. Callers set up oRpt and crViewer through the public
 * fields, then show the form. Disposing the form closes and releases the document.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Schema;

namespace Autodesk.Map.IM.CrystalReport {
    public class Report : Form {
        private System.ComponentModel.Container components;
        [System.CLSCompliant(false)]
        public CrystalDecisions.Windows.Forms.CrystalReportViewer crViewer;
        [System.CLSCompliant(false)]
        public CrystalDecisions.CrystalReports.Engine.ReportDocument oRpt;


        public Report(string fullPath) {
            InitializeComponent();
            oRpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            // Loading happens in the constructor, so a bad path fails here, before any caller
            // setup.
            oRpt.Load(fullPath);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            // The document is closed and released only on an explicit dispose, and the field is
            // nulled so a second dispose does nothing more.
            if (disposing && oRpt != null) {
                oRpt.Close();
                oRpt.Dispose();
                oRpt = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.crViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crViewer
            // 
            this.crViewer.ActiveViewIndex = -1;
            this.crViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            this.crViewer.Dock = DockStyle.Fill;
            this.crViewer.Location = new System.Drawing.Point(0, 0);
            this.crViewer.Name = "crViewer";
            this.crViewer.ReportSource = null;
            this.crViewer.ShowGroupTreeButton = false;
            this.crViewer.ShowRefreshButton = false;
            this.crViewer.Size = new System.Drawing.Size(840, 701);
            this.crViewer.TabIndex = 0;
            // 
            // Report
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(840, 701);
            this.Controls.Add(this.crViewer);
            this.Name = "Report";
            this.Text = "Crystal Report";
            this.Load += new System.EventHandler(this.Report_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void Report_Load(object sender, EventArgs e) {
        }
    }
}
