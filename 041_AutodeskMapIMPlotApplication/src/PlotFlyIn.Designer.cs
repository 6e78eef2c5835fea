using System.Windows.Forms;
using Autodesk.Map.IM.Forms.UserControls.SplitButton;
using Autodesk.Map.IM.Plot.Components;
using Autodesk.Map.IM.Plot.Components.PlotLibrary;

namespace Autodesk.Map.IM.Plot.Application
{
  partial class PlotFlyIn
  {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private PltEditPlot editPlotPane = null;
    private SplitButton sbtnPreview = null;
    private PltPlotLibrary pltPlotLibrary = null;
    private SplitButton sbtnPlotNew = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotFlyIn));
      this.pltPlotLibrary = new Autodesk.Map.IM.Plot.Components.PlotLibrary.PltPlotLibrary();
      this.panel1 = new System.Windows.Forms.Panel();
      this.sbtnPlotNew = new Autodesk.Map.IM.Forms.UserControls.SplitButton.SplitButton();
      this.menuPlotNew = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.miBatchPlot = new System.Windows.Forms.ToolStripMenuItem();
      this.sbtnPreview = new Autodesk.Map.IM.Forms.UserControls.SplitButton.SplitButton();
      this.menuPreview = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.editPlotPane = new Autodesk.Map.IM.Plot.Components.PltEditPlot();
      this.plotContainer = new System.Windows.Forms.TableLayoutPanel();
      this.panel1.SuspendLayout();
      this.menuPlotNew.SuspendLayout();
      this.menuPreview.SuspendLayout();
      this.plotContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // pltPlotLibrary
      // 
      resources.ApplyResources(this.pltPlotLibrary, "pltPlotLibrary");
      this.pltPlotLibrary.Name = "pltPlotLibrary";
      this.pltPlotLibrary.ShowContextMenu = true;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.sbtnPlotNew);
      this.panel1.Controls.Add(this.sbtnPreview);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // sbtnPlotNew
      // 
      resources.ApplyResources(this.sbtnPlotNew, "sbtnPlotNew");
      this.sbtnPlotNew.ContextMenuStrip = this.menuPlotNew;
      this.sbtnPlotNew.Name = "sbtnPlotNew";
      this.sbtnPlotNew.UseVisualStyleBackColor = true;
      this.sbtnPlotNew.Click += new System.EventHandler(this.OnPlotClick);
      // 
      // menuPlotNew
      // 
      this.menuPlotNew.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miBatchPlot});
      this.menuPlotNew.Name = "menuPlotNew";
      resources.ApplyResources(this.menuPlotNew, "menuPlotNew");
      // 
      // miBatchPlot
      // 
      this.miBatchPlot.Name = "miBatchPlot";
      resources.ApplyResources(this.miBatchPlot, "miBatchPlot");
      this.miBatchPlot.Click += new System.EventHandler(this.OnBatchPlot);
      // 
      // sbtnPreview
      // 
      resources.ApplyResources(this.sbtnPreview, "sbtnPreview");
      this.sbtnPreview.ContextMenuStrip = this.menuPreview;
      this.sbtnPreview.Name = "sbtnPreview";
      this.sbtnPreview.UseVisualStyleBackColor = true;
      this.sbtnPreview.Click += new System.EventHandler(this.OnPreviewClick);
      // 
      // menuPreview
      // 
      this.menuPreview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miEdit});
      this.menuPreview.Name = "menuPreview";
      resources.ApplyResources(this.menuPreview, "menuPreview");
      // 
      // miEdit
      // 
      this.miEdit.Name = "miEdit";
      resources.ApplyResources(this.miEdit, "miEdit");
      this.miEdit.Click += new System.EventHandler(this.OnEditClick);
      // 
      // editPlotPane
      // 
      resources.ApplyResources(this.editPlotPane, "editPlotPane");
      this.editPlotPane.Name = "editPlotPane";
      // 
      // plotContainer
      // 
      resources.ApplyResources(this.plotContainer, "plotContainer");
      this.plotContainer.Controls.Add(this.panel1, 0, 1);
      this.plotContainer.Controls.Add(this.pltPlotLibrary, 0, 0);
      this.plotContainer.Name = "plotContainer";
      // 
      // PlotFlyIn
      // 
      this.Controls.Add(this.plotContainer);
      this.Controls.Add(this.editPlotPane);
      this.Name = "PlotFlyIn";
      resources.ApplyResources(this, "$this");
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.menuPlotNew.ResumeLayout(false);
      this.menuPreview.ResumeLayout(false);
      this.plotContainer.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private Panel panel1;
    private TableLayoutPanel plotContainer;
    private ContextMenuStrip menuPlotNew;
    private ToolStripMenuItem miBatchPlot;
    private ContextMenuStrip menuPreview;
    private ToolStripMenuItem miEdit;
  }
}
