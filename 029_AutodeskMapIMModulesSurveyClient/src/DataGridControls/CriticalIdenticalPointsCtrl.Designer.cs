using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Forms.WpfControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    partial class CriticalIdenticalPointsCtrl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CriticalIdenticalPointsCtrl));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridCriticalIdenticalPoints = new Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom();
            this.contextMenuCriticalIdenticalPoints = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemShowStationOfMainpoint = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemShowStationOfChildpoint = new System.Windows.Forms.ToolStripMenuItem();
            this.ColumnMainIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMainE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMainN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMainH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnChildIdentifier = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnChildE = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnChildN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnChildH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDistancePoints = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCriticalIdenticalPoints)).BeginInit();
            this.contextMenuCriticalIdenticalPoints.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridCriticalIdenticalPoints
            // 
            this.dataGridCriticalIdenticalPoints.AllowUserToAddRows = false;
            this.dataGridCriticalIdenticalPoints.AllowUserToDeleteRows = false;
            this.dataGridCriticalIdenticalPoints.AllowUserToOrderColumns = true;
            this.dataGridCriticalIdenticalPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridCriticalIdenticalPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnMainIdentifier,
            this.ColumnMainE,
            this.ColumnMainN,
            this.ColumnMainH,
            this.ColumnChildIdentifier,
            this.ColumnChildE,
            this.ColumnChildN,
            this.ColumnChildH,
            this.ColumnDistancePoints});
            this.dataGridCriticalIdenticalPoints.ContextMenuStrip = this.contextMenuCriticalIdenticalPoints;
            resources.ApplyResources(this.dataGridCriticalIdenticalPoints, "dataGridCriticalIdenticalPoints");
            this.dataGridCriticalIdenticalPoints.FidPropertyName = "FID";
            this.dataGridCriticalIdenticalPoints.Name = "dataGridCriticalIdenticalPoints";
            this.dataGridCriticalIdenticalPoints.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // contextMenuCriticalIdenticalPoints
            // 
            this.contextMenuCriticalIdenticalPoints.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemShowStationOfMainpoint,
            this.menuItemShowStationOfChildpoint});
            this.contextMenuCriticalIdenticalPoints.Name = "contextMenuCriticalIdenticalPoints";
            resources.ApplyResources(this.contextMenuCriticalIdenticalPoints, "contextMenuCriticalIdenticalPoints");
            // 
            // menuItemShowStationOfMainpoint
            // 
            this.menuItemShowStationOfMainpoint.Name = "menuItemShowStationOfMainpoint";
            resources.ApplyResources(this.menuItemShowStationOfMainpoint, "menuItemShowStationOfMainpoint");
            // 
            // menuItemShowStationOfChildpoint
            // 
            this.menuItemShowStationOfChildpoint.Name = "menuItemShowStationOfChildpoint";
            resources.ApplyResources(this.menuItemShowStationOfChildpoint, "menuItemShowStationOfChildpoint");
            // 
            // ColumnMainIdentifier
            // 
            this.ColumnMainIdentifier.DataPropertyName = "MainIdentifier";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnMainIdentifier.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnMainIdentifier, "ColumnMainIdentifier");
            this.ColumnMainIdentifier.Name = "ColumnMainIdentifier";
            this.ColumnMainIdentifier.ReadOnly = true;
            // 
            // ColumnMainE
            // 
            this.ColumnMainE.DataPropertyName = "MainE";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N3";
            dataGridViewCellStyle3.NullValue = null;
            this.ColumnMainE.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnMainE, "ColumnMainE");
            this.ColumnMainE.Name = "ColumnMainE";
            this.ColumnMainE.ReadOnly = true;
            // 
            // ColumnMainN
            // 
            this.ColumnMainN.DataPropertyName = "MainN";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N3";
            this.ColumnMainN.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.ColumnMainN, "ColumnMainN");
            this.ColumnMainN.Name = "ColumnMainN";
            this.ColumnMainN.ReadOnly = true;
            // 
            // ColumnMainH
            // 
            this.ColumnMainH.DataPropertyName = "MainH";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle5.Format = "N3";
            dataGridViewCellStyle5.NullValue = null;
            this.ColumnMainH.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnMainH.DividerWidth = 3;
            resources.ApplyResources(this.ColumnMainH, "ColumnMainH");
            this.ColumnMainH.Name = "ColumnMainH";
            this.ColumnMainH.ReadOnly = true;
            // 
            // ColumnChildIdentifier
            // 
            this.ColumnChildIdentifier.DataPropertyName = "ChildIdentifier";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColumnChildIdentifier.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.ColumnChildIdentifier, "ColumnChildIdentifier");
            this.ColumnChildIdentifier.Name = "ColumnChildIdentifier";
            this.ColumnChildIdentifier.ReadOnly = true;
            // 
            // ColumnChildE
            // 
            this.ColumnChildE.DataPropertyName = "ChildE";
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle7.Format = "N3";
            this.ColumnChildE.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.ColumnChildE, "ColumnChildE");
            this.ColumnChildE.Name = "ColumnChildE";
            this.ColumnChildE.ReadOnly = true;
            // 
            // ColumnChildN
            // 
            this.ColumnChildN.DataPropertyName = "ChildN";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle8.Format = "N3";
            this.ColumnChildN.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.ColumnChildN, "ColumnChildN");
            this.ColumnChildN.Name = "ColumnChildN";
            this.ColumnChildN.ReadOnly = true;
            // 
            // ColumnChildH
            // 
            this.ColumnChildH.DataPropertyName = "ChildH";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle9.Format = "N3";
            this.ColumnChildH.DefaultCellStyle = dataGridViewCellStyle9;
            this.ColumnChildH.DividerWidth = 3;
            resources.ApplyResources(this.ColumnChildH, "ColumnChildH");
            this.ColumnChildH.Name = "ColumnChildH";
            this.ColumnChildH.ReadOnly = true;
            // 
            // ColumnDistancePoints
            // 
            this.ColumnDistancePoints.DataPropertyName = "DistancePoints";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "N3";
            this.ColumnDistancePoints.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.ColumnDistancePoints, "ColumnDistancePoints");
            this.ColumnDistancePoints.Name = "ColumnDistancePoints";
            this.ColumnDistancePoints.ReadOnly = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridCriticalIdenticalPoints);
            this.Name = "CriticalIdenticalPointsCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridCriticalIdenticalPoints)).EndInit();
            this.contextMenuCriticalIdenticalPoints.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        internal Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.DataGridViewSurveyCustom dataGridCriticalIdenticalPoints;
        private System.Windows.Forms.ContextMenuStrip contextMenuCriticalIdenticalPoints;
        internal System.Windows.Forms.ToolStripMenuItem menuItemShowStationOfMainpoint;
        internal System.Windows.Forms.ToolStripMenuItem menuItemShowStationOfChildpoint;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMainIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMainE;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMainN;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMainH;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnChildIdentifier;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnChildE;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnChildN;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnChildH;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDistancePoints;
    }
}
