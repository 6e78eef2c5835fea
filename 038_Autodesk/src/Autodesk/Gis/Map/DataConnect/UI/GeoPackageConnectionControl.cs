/*
 * Lets the user name a connection and pick a GeoPackage source file, for use with a data-connect
 * plugin. SetPlugin must run first: it stores the plugin and fills both boxes, either from the
 * existing feature source's "File" property or with a generated unique name and an empty path.
 * Each text change re-checks whether Connect may be enabled, and Enter clicks Connect while it is
 * enabled. Browse opens a file dialog that is created once and reused. The dialog starts from the
 * current box value and writes the chosen file back into the box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using OSGeo.MapGuide;
using OSGeo.FDO.Connections;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
  public partial class GeoPackageConnectionControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.Label labelSourceFileName;
    private System.Windows.Forms.TextBox textBoxSourceFileName;
    private System.Windows.Forms.Label labelConnectionName;
    private System.Windows.Forms.TextBox textBoxConnectionName;
    private System.Windows.Forms.Button buttonBrowseSourceFileName;
    private System.Windows.Forms.Button buttonConnect;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Null until SetPlugin assigns it.
    /// </summary>
    protected IDataConnectPlugin _plugin;
    /// <summary>
    /// Created on the first browse and reused afterwards, keeping its filter and last file.
    /// </summary>
    protected OpenFileDialog _pOpenFileDialog;

    public GeoPackageConnectionControl()
    {

        _plugin = null;
        _pOpenFileDialog = null;

        try
        {
            InitializeComponent();

            // Any edit to either box re-runs EnableControls, including edits made by the SetPlugin
            // setters.
            textBoxConnectionName.TextChanged += Controls_TextChanged;
            textBoxSourceFileName.TextChanged += Controls_TextChanged;
        }
        catch
        {
            // Releases the partly built control before rethrowing the original exception.
            Dispose(true);
            throw;
        }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if (disposing)
        {
            try
            {
                if (components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        else
            base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeoPackageConnectionControl));
      this.labelSourceFileName = new System.Windows.Forms.Label();
      this.textBoxSourceFileName = new System.Windows.Forms.TextBox();
      this.labelConnectionName = new System.Windows.Forms.Label();
      this.textBoxConnectionName = new System.Windows.Forms.TextBox();
      this.buttonBrowseSourceFileName = new System.Windows.Forms.Button();
      this.buttonConnect = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // labelSourceFileName
      // 
      resources.ApplyResources(this.labelSourceFileName, "labelSourceFileName");
      this.labelSourceFileName.Name = "labelSourceFileName";
      // 
      // textBoxSourceFileName
      // 
      resources.ApplyResources(this.textBoxSourceFileName, "textBoxSourceFileName");
      this.textBoxSourceFileName.Name = "textBoxSourceFileName";
      // 
      // labelConnectionName
      // 
      resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
      this.labelConnectionName.Name = "labelConnectionName";
      // 
      // textBoxConnectionName
      // 
      resources.ApplyResources(this.textBoxConnectionName, "textBoxConnectionName");
      this.textBoxConnectionName.Name = "textBoxConnectionName";
      // 
      // buttonBrowseSourceFileName
      // 
      resources.ApplyResources(this.buttonBrowseSourceFileName, "buttonBrowseSourceFileName");
      this.buttonBrowseSourceFileName.Image = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "sqliteshpbrowsesourcefile", null, false);
      this.buttonBrowseSourceFileName.Name = "buttonBrowseSourceFileName";
      this.buttonBrowseSourceFileName.UseVisualStyleBackColor = true;
      this.buttonBrowseSourceFileName.Click += new System.EventHandler(this.buttonBrowseSourceFileName_Click);
      // 
      // buttonConnect
      // 
      resources.ApplyResources(this.buttonConnect, "buttonConnect");
      this.buttonConnect.Name = "buttonConnect";
      this.buttonConnect.UseVisualStyleBackColor = true;
      this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
      // 
      // GeoPackageConnectionControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.buttonConnect);
      this.Controls.Add(this.buttonBrowseSourceFileName);
      this.Controls.Add(this.textBoxConnectionName);
      this.Controls.Add(this.labelConnectionName);
      this.Controls.Add(this.textBoxSourceFileName);
      this.Controls.Add(this.labelSourceFileName);
      this.Name = "GeoPackageConnectionControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public void SetPlugin(IDataConnectPlugin plugin)
    {
      if (null == plugin)
        throw new ArgumentNullException();

      _plugin = plugin;
      // An existing feature source name means editing, so the stored "File" value is shown;
      // otherwise a fresh unique name is generated.
      if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
      {
        IDictionary properties = plugin.ConnectionProperties;
        ConnectionName = plugin.FeatureSourceName;
        if (null != properties["File"])
          SourceFileName = ((MgFdoProperty)properties["File"]).CurrentValue;
        else
          SourceFileName = string.Empty;
      }
      else
      {
        ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
        SourceFileName = string.Empty;
      }
    }

    public string ConnectionName
    {
      get
      {
        // Trimmed, so whitespace-only input counts as empty when EnableControls decides.
        return this.textBoxConnectionName.Text.Trim();
      }
      set
      {
        this.textBoxConnectionName.Text = value;
      }
    }

    public string SourceFileName
    {
      get
      {
        return this.textBoxSourceFileName.Text.Trim();
      }
      set
      {
        this.textBoxSourceFileName.Text = value;
      }
    }

    protected void EnableControls()
    {
      // Connect is enabled only when both trimmed fields are non-empty.
      this.buttonConnect.Enabled = !string.IsNullOrEmpty(ConnectionName) && !string.IsNullOrEmpty(SourceFileName);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Enter is swallowed only when it triggers Connect; otherwise it goes to the base handler.
      if (keyData == Keys.Enter && this.buttonConnect.Enabled) {
        this.buttonConnect.PerformClick();
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    protected void Controls_TextChanged(object sender, EventArgs e)
    {
      EnableControls();
    }

    protected void buttonBrowseSourceFileName_Click(object sender, EventArgs e)
    {
      if (null == _pOpenFileDialog) {
        _pOpenFileDialog = new OpenFileDialog();
        // Filter text comes from resources under "GeoPackage.Connection.File.Filters".
        _pOpenFileDialog.Filter = ResourceMgr.Instance.GetString("GeoPackage.Connection.File.Filters");
        _pOpenFileDialog.RestoreDirectory = true;
      }

      // Seeds the dialog. An existing file preselects that file, an existing folder becomes the
      // start directory, and anything else clears FileName.
      string sourceFileName = this.SourceFileName;
      if (System.IO.File.Exists(sourceFileName))
        _pOpenFileDialog.FileName = sourceFileName;
      else if (System.IO.Directory.Exists(sourceFileName))
        _pOpenFileDialog.InitialDirectory = sourceFileName;
      else
        _pOpenFileDialog.FileName = string.Empty;

      PaletteSetAutoRollUpHelper.Disable();

      try {
        // Only an OK result replaces the box text; cancel or a swallowed InvalidOperationException
        // leave it unchanged.
        if (DialogResult.OK == _pOpenFileDialog.ShowDialog(this.FindForm())) {
          this.SourceFileName = _pOpenFileDialog.FileName;
        }
      } catch (InvalidOperationException) {
      }

      PaletteSetAutoRollUpHelper.Restore();
    }
  }
}
