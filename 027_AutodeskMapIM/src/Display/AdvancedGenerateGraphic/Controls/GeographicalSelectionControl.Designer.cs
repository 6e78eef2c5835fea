namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Controls
{
    using System;
    using System.Collections.Generic;

    using Autodesk.Map.IM.Forms;
    using Autodesk.Map.IM.Forms.Interaction;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.Exception.DbException;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Data.Sys;

    using Autodesk.Map.IM.Map;

    partial class GeographicalSelectionControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeographicalSelectionControl));
            this.gbxGeographicalSelection = new System.Windows.Forms.GroupBox();
            this.gbxPositionFinder = new System.Windows.Forms.GroupBox();
            this.positionFinderControl = new Autodesk.Map.IM.FeatureSearch.FeatureSearchControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnChooseWindow = new System.Windows.Forms.Button();
            this.btnChoosePolygon = new System.Windows.Forms.Button();
            this.btnChoosePoint = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblHeight = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.tbxWidth = new System.Windows.Forms.TextBox();
            this.tbxHeight = new System.Windows.Forms.TextBox();
            this.tbxNorthing = new System.Windows.Forms.TextBox();
            this.lblNorthing = new System.Windows.Forms.Label();
            this.tbxEasting = new System.Windows.Forms.TextBox();
            this.lblEasting = new System.Windows.Forms.Label();
            this.btnContextMenu = new System.Windows.Forms.Button();
            this.cbxViewport = new System.Windows.Forms.ComboBox();
            this.lblViewport = new System.Windows.Forms.Label();
            this.contextMenuViewport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCreateViewport = new System.Windows.Forms.ToolStripMenuItem();
            this.miMakeViewportPublic = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miRenameVP = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miDropVP = new System.Windows.Forms.ToolStripMenuItem();
            this.defaultErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.btnChooseGeometry = new System.Windows.Forms.Button();
            this.gbxGeographicalSelection.SuspendLayout();
            this.gbxPositionFinder.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.contextMenuViewport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.defaultErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // gbxGeographicalSelection
            // 
            resources.ApplyResources(this.gbxGeographicalSelection, "gbxGeographicalSelection");
            this.gbxGeographicalSelection.Controls.Add(this.gbxPositionFinder);
            this.gbxGeographicalSelection.Controls.Add(this.groupBox2);
            this.gbxGeographicalSelection.Controls.Add(this.groupBox1);
            this.gbxGeographicalSelection.Controls.Add(this.btnContextMenu);
            this.gbxGeographicalSelection.Controls.Add(this.cbxViewport);
            this.gbxGeographicalSelection.Controls.Add(this.lblViewport);
            this.gbxGeographicalSelection.MinimumSize = new System.Drawing.Size(502, 432);
            this.gbxGeographicalSelection.Name = "gbxGeographicalSelection";
            this.gbxGeographicalSelection.TabStop = false;
            // 
            // gbxPositionFinder
            // 
            resources.ApplyResources(this.gbxPositionFinder, "gbxPositionFinder");
            this.gbxPositionFinder.Controls.Add(this.positionFinderControl);
            this.gbxPositionFinder.MinimumSize = new System.Drawing.Size(490, 223);
            this.gbxPositionFinder.Name = "gbxPositionFinder";
            this.gbxPositionFinder.TabStop = false;
            // 
            // positionFinderControl
            // 
            resources.ApplyResources(this.positionFinderControl, "positionFinderControl");
            this.positionFinderControl.Connection = null;
            this.positionFinderControl.MinimumSize = new System.Drawing.Size(474, 189);
            this.positionFinderControl.Name = "positionFinderControl";
            this.positionFinderControl.SelectedGeometry = null;
            this.positionFinderControl.SelectedViewport = null;
            this.positionFinderControl.WorkingDirectory = "";
            this.positionFinderControl.GeometryCanged += new System.EventHandler(this.positionFinderControl_GeometryCanged);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.btnChooseGeometry);
            this.groupBox2.Controls.Add(this.btnChooseWindow);
            this.groupBox2.Controls.Add(this.btnChoosePolygon);
            this.groupBox2.Controls.Add(this.btnChoosePoint);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnChooseWindow
            // 
            resources.ApplyResources(this.btnChooseWindow, "btnChooseWindow");
            this.btnChooseWindow.Name = "btnChooseWindow";
            this.btnChooseWindow.UseVisualStyleBackColor = true;
            this.btnChooseWindow.Click += new System.EventHandler(this.btnChooseWindow_Click);
            // 
            // btnChoosePolygon
            // 
            resources.ApplyResources(this.btnChoosePolygon, "btnChoosePolygon");
            this.btnChoosePolygon.Name = "btnChoosePolygon";
            this.btnChoosePolygon.UseVisualStyleBackColor = true;
            this.btnChoosePolygon.Click += new System.EventHandler(this.btnChoosePolygon_Click);
            // 
            // btnChoosePoint
            // 
            resources.ApplyResources(this.btnChoosePoint, "btnChoosePoint");
            this.btnChoosePoint.Name = "btnChoosePoint";
            this.btnChoosePoint.UseVisualStyleBackColor = true;
            this.btnChoosePoint.Click += new System.EventHandler(this.btnChoosePoint_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblHeight);
            this.groupBox1.Controls.Add(this.lblWidth);
            this.groupBox1.Controls.Add(this.tbxWidth);
            this.groupBox1.Controls.Add(this.tbxHeight);
            this.groupBox1.Controls.Add(this.tbxNorthing);
            this.groupBox1.Controls.Add(this.lblNorthing);
            this.groupBox1.Controls.Add(this.tbxEasting);
            this.groupBox1.Controls.Add(this.lblEasting);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lblHeight
            // 
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // lblWidth
            // 
            resources.ApplyResources(this.lblWidth, "lblWidth");
            this.lblWidth.Name = "lblWidth";
            // 
            // tbxWidth
            // 
            resources.ApplyResources(this.tbxWidth, "tbxWidth");
            this.tbxWidth.Name = "tbxWidth";
            this.tbxWidth.Validated += new System.EventHandler(this.WidthValidated);
            this.tbxWidth.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateWidth);
            this.tbxWidth.TextChanged += new System.EventHandler(this.tbxWidth_TextChanged);
            // 
            // tbxHeight
            // 
            resources.ApplyResources(this.tbxHeight, "tbxHeight");
            this.tbxHeight.Name = "tbxHeight";
            this.tbxHeight.Validated += new System.EventHandler(this.HeightValidated);
            this.tbxHeight.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateHeight);
            this.tbxHeight.TextChanged += new System.EventHandler(this.tbxHeight_TextChanged);
            // 
            // tbxNorthing
            // 
            resources.ApplyResources(this.tbxNorthing, "tbxNorthing");
            this.tbxNorthing.Name = "tbxNorthing";
            this.tbxNorthing.Validated += new System.EventHandler(this.NorthingValidated);
            this.tbxNorthing.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateNorthing);
            this.tbxNorthing.TextChanged += new System.EventHandler(this.tbxNorthing_TextChanged);
            // 
            // lblNorthing
            // 
            resources.ApplyResources(this.lblNorthing, "lblNorthing");
            this.lblNorthing.Name = "lblNorthing";
            // 
            // tbxEasting
            // 
            resources.ApplyResources(this.tbxEasting, "tbxEasting");
            this.tbxEasting.Name = "tbxEasting";
            this.tbxEasting.Validated += new System.EventHandler(this.EastingValidated);
            this.tbxEasting.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateEasting);
            this.tbxEasting.TextChanged += new System.EventHandler(this.tbxEasting_TextChanged);
            // 
            // lblEasting
            // 
            resources.ApplyResources(this.lblEasting, "lblEasting");
            this.lblEasting.Name = "lblEasting";
            // 
            // btnContextMenu
            // 
            resources.ApplyResources(this.btnContextMenu, "btnContextMenu");
            this.btnContextMenu.Name = "btnContextMenu";
            this.btnContextMenu.UseVisualStyleBackColor = true;
            this.btnContextMenu.Click += new System.EventHandler(this.btnContextMenu_Click);
            // 
            // cbxViewport
            // 
            resources.ApplyResources(this.cbxViewport, "cbxViewport");
            this.cbxViewport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxViewport.FormattingEnabled = true;
            this.cbxViewport.Name = "cbxViewport";
            this.cbxViewport.SelectedIndexChanged += new System.EventHandler(this.cbxViewport_SelectedIndexChanged);
            // 
            // lblViewport
            // 
            resources.ApplyResources(this.lblViewport, "lblViewport");
            this.lblViewport.Name = "lblViewport";
            // 
            // contextMenuViewport
            // 
            this.contextMenuViewport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCreateViewport,
            this.miMakeViewportPublic,
            this.toolStripSeparator2,
            this.miRenameVP,
            this.toolStripSeparator3,
            this.miDropVP});
            this.contextMenuViewport.Name = "contextMenuViewport";
            resources.ApplyResources(this.contextMenuViewport, "contextMenuViewport");
            this.contextMenuViewport.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuPopup);
            // 
            // miCreateViewport
            // 
            this.miCreateViewport.Name = "miCreateViewport";
            resources.ApplyResources(this.miCreateViewport, "miCreateViewport");
            this.miCreateViewport.Click += new System.EventHandler(this.miCreateViewport_Click);
            // 
            // miMakeViewportPublic
            // 
            this.miMakeViewportPublic.Name = "miMakeViewportPublic";
            resources.ApplyResources(this.miMakeViewportPublic, "miMakeViewportPublic");
            this.miMakeViewportPublic.Click += new System.EventHandler(this.miMakeViewportPublic_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // miRenameVP
            // 
            this.miRenameVP.Name = "miRenameVP";
            resources.ApplyResources(this.miRenameVP, "miRenameVP");
            this.miRenameVP.Click += new System.EventHandler(this.miRenameViewport_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // miDropVP
            // 
            this.miDropVP.Name = "miDropVP";
            resources.ApplyResources(this.miDropVP, "miDropVP");
            this.miDropVP.Click += new System.EventHandler(this.miDropViewport_Click);
            // 
            // defaultErrorProvider
            // 
            this.defaultErrorProvider.ContainerControl = this;
            // 
            // btnChooseGeometry
            // 
            resources.ApplyResources(this.btnChooseGeometry, "btnChooseGeometry");
            this.btnChooseGeometry.Name = "btnChooseGeometry";
            this.btnChooseGeometry.UseVisualStyleBackColor = true;
            this.btnChooseGeometry.Click += new System.EventHandler(this.btnChooseGeometry_Click);
            // 
            // GeographicalSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxGeographicalSelection);
            this.MinimumSize = new System.Drawing.Size(512, 439);
            this.Name = "GeographicalSelectionControl";
            this.gbxGeographicalSelection.ResumeLayout(false);
            this.gbxGeographicalSelection.PerformLayout();
            this.gbxPositionFinder.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.contextMenuViewport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.defaultErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox gbxGeographicalSelection;
        private System.Windows.Forms.Label lblViewport;
        private System.Windows.Forms.ComboBox cbxViewport;
        private System.Windows.Forms.Button btnContextMenu;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnChooseWindow;
        private System.Windows.Forms.Button btnChoosePolygon;
        private System.Windows.Forms.Button btnChoosePoint;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblNorthing;
        private System.Windows.Forms.TextBox tbxEasting;
        private System.Windows.Forms.Label lblEasting;
        private System.Windows.Forms.GroupBox gbxPositionFinder;
        private System.Windows.Forms.Label lblHeight;
        private System.Windows.Forms.Label lblWidth;
        private System.Windows.Forms.TextBox tbxWidth;
        private System.Windows.Forms.TextBox tbxHeight;
        private System.Windows.Forms.TextBox tbxNorthing;
        private System.Windows.Forms.ContextMenuStrip contextMenuViewport;
        private System.Windows.Forms.ToolStripMenuItem miCreateViewport;
        private System.Windows.Forms.ToolStripMenuItem miMakeViewportPublic;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem miRenameVP;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem miDropVP;
        private Autodesk.Map.IM.FeatureSearch.FeatureSearchControl positionFinderControl;
        private System.Windows.Forms.ErrorProvider defaultErrorProvider;
        private System.Windows.Forms.Button btnChooseGeometry;
    }
}
