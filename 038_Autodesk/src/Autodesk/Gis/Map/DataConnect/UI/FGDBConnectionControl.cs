/*
 * Lets the user name a connection and pick a source folder, then connects a data-connect plugin to
 * it. SetPlugin must run first: it stores the plugin and fills both text boxes, either from the
 * plugin's existing feature source or with a new generated name. Every text change re-checks
 * whether Connect may be enabled, and Enter acts as a Connect click while it is enabled. Connect
 * checks that the folder exists and opens the plugin only if it is not already open. It then
 * reports the connection name to the plugin's UI, or pushes and shows an error. Browse opens a
 * folder dialog that is created once and reused.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using OSGeo.FDO.Connections;
using Autodesk.Gis.Map.UI;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
  public class FGDBConnectionControl : System.Windows.Forms.UserControl
  {
    private System.Windows.Forms.Button buttonConnect;
    private System.Windows.Forms.TextBox textBoxConnectionName;
    private System.Windows.Forms.Label labelConnectionName;
    private System.Windows.Forms.TextBox textBoxSourceFileName;
    private System.Windows.Forms.Label labelSourceFileName;
    private System.Windows.Forms.Button buttonBrowseSourceFolder;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Stays null until SetPlugin runs; while it is null, buttonConnect_Click does nothing.
    /// </summary>
    protected IDataConnectPlugin _plugin;
    /// <summary>
    /// Created on the first browse and kept, so later browses reuse the same dialog and its last
    /// SelectedPath.
    /// </summary>
    protected FolderBrowserDialog _pFolderBrowserDialog;

    public FGDBConnectionControl()
    {
        _plugin = null;
        _pFolderBrowserDialog = null;

        try
        {
            InitializeComponent();

            buttonBrowseSourceFolder.Image = HiDpi.StretchBitmap(buttonBrowseSourceFolder.Image,
                HiDpi.GetMonitorDpiXScale(IntPtr.Zero), HiDpi.GetMonitorDpiYScale(IntPtr.Zero));
            // Both boxes feed EnableControls, so the Connect button follows both fields; the
            // values SetPlugin assigns raise these events too whenever the text actually changes.
            textBoxConnectionName.TextChanged += Controls_TextChanged;
            textBoxSourceFileName.TextChanged += Controls_TextChanged;
        }
        catch
        {
            // Releases whatever InitializeComponent had already built, then rethrows the original
            // exception unchanged.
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
                // Runs in finally so base cleanup still happens if components.Dispose throws.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FGDBConnectionControl));
      this.buttonConnect = new System.Windows.Forms.Button();
      this.textBoxConnectionName = new System.Windows.Forms.TextBox();
      this.labelConnectionName = new System.Windows.Forms.Label();
      this.textBoxSourceFileName = new System.Windows.Forms.TextBox();
      this.labelSourceFileName = new System.Windows.Forms.Label();
      this.buttonBrowseSourceFolder = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // buttonConnect
      // 
      resources.ApplyResources(this.buttonConnect, "buttonConnect");
      this.buttonConnect.Name = "buttonConnect";
      this.buttonConnect.UseVisualStyleBackColor = true;
      this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
      // 
      // textBoxConnectionName
      // 
      resources.ApplyResources(this.textBoxConnectionName, "textBoxConnectionName");
      this.textBoxConnectionName.Name = "textBoxConnectionName";
      // 
      // labelConnectionName
      // 
      resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
      this.labelConnectionName.Name = "labelConnectionName";
      // 
      // textBoxSourceFileName
      // 
      resources.ApplyResources(this.textBoxSourceFileName, "textBoxSourceFileName");
      this.textBoxSourceFileName.Name = "textBoxSourceFileName";
      // 
      // labelSourceFileName
      // 
      resources.ApplyResources(this.labelSourceFileName, "labelSourceFileName");
      this.labelSourceFileName.Name = "labelSourceFileName";
      this.labelSourceFileName.Click += new System.EventHandler(this.labelSourceFileName_Click);
      // 
      // buttonBrowseSourceFolder
      // 
      resources.ApplyResources(this.buttonBrowseSourceFolder, "buttonBrowseSourceFolder");
      this.buttonBrowseSourceFolder.Name = "buttonBrowseSourceFolder";
      this.buttonBrowseSourceFolder.UseVisualStyleBackColor = true;
      this.buttonBrowseSourceFolder.Click += new System.EventHandler(this.buttonBrowseSourceFolder_Click);
      // 
      // FGDBConnectionControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.buttonBrowseSourceFolder);
      this.Controls.Add(this.buttonConnect);
      this.Controls.Add(this.textBoxConnectionName);
      this.Controls.Add(this.labelConnectionName);
      this.Controls.Add(this.textBoxSourceFileName);
      this.Controls.Add(this.labelSourceFileName);
      this.Name = "FGDBConnectionControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public void SetPlugin(IDataConnectPlugin plugin)
    {
      if (null == plugin)
        throw new ArgumentNullException();

      _plugin = plugin;
      // A non-empty FeatureSourceName means an existing source is being edited, so its name and
      // stored "File" property are loaded into the boxes.
      if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
      {
        IDictionary properties = plugin.ConnectionProperties;
        ConnectionName = plugin.FeatureSourceName;
        if (null != properties["File"])
          SourcePathName = ((MgFdoProperty)properties["File"]).CurrentValue;
        else
          SourcePathName = string.Empty;
      }
      else
      {
        // A new connection gets a unique name built from the plugin's prefix and an empty path,
        // which leaves Connect disabled until a folder is entered.
        ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
        SourcePathName = string.Empty;
      }
    }

    public string ConnectionName
    {
      get
      {
        // Trimmed, so a name of "  " reads as "" and keeps Connect disabled.
        return this.textBoxConnectionName.Text.Trim();
      }
      set
      {
        this.textBoxConnectionName.Text = value;
      }
    }

    public string SourcePathName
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
      // Enabled only when both trimmed values are non-empty; for example, name "Roads" with path
      // "" gives false.
      this.buttonConnect.Enabled = !string.IsNullOrEmpty(ConnectionName) && !string.IsNullOrEmpty(SourcePathName);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Enter is consumed by returning true only when it triggers Connect; otherwise normal key
      // handling applies.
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

    protected void buttonConnect_Click(object sender, EventArgs e)
    {
      WaitCursor pWaitCursor = null;
      if (null != _plugin)
      {
        // Checks only for a directory, so a path that names a file is rejected with the message
        // box.
        if (!System.IO.Directory.Exists(SourcePathName))
        {
          MessageBox.Show(
            ResourceMgr.Instance.GetString("FGDB.Connection.FileOrFolderDoesNotExist"),
            ResourceMgr.Instance.GetString("FGDB.Connection.MsgBoxCaption"));
          return;
        }

        // Connect
        if (ConnectionState.ConnectionState_Open != _plugin.ConnectionState)
        {
          // An already-open connection skips the whole connect block, so clicking again does
          // nothing.
          try
          {
            pWaitCursor = new WaitCursor();
            ConnectionState state = _plugin.Connect();

            // The wait cursor is disposed before any error dialog appears, and the field is nulled
            // so the finally block does not dispose it a second time.
            pWaitCursor.Dispose();
            pWaitCursor = null;

            if (ConnectionState.ConnectionState_Open == state)
              _plugin.DataConnectUI.ConnectedToFeatureSource(this.ConnectionName);
            else
            {
              DataConnectUtils.PushError(ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
              DataConnectUtils.ShowMapErrorStackDialog(ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
            }
          }
          finally
          {
            // Non-null here only if Connect threw, so the cursor is still cleared when an
            // exception propagates.
            if (null != pWaitCursor)
              pWaitCursor.Dispose();
          }
        }
      }
    }

    protected void buttonBrowseSourceFolder_Click(object sender, EventArgs e)
    {
      if (null == _pFolderBrowserDialog)
      {
        _pFolderBrowserDialog = new FolderBrowserDialog();
        _pFolderBrowserDialog.Description = ResourceMgr.Instance.GetString("FGDB.Connection.FolderBrowser.Description");
        _pFolderBrowserDialog.ShowNewFolderButton = false; // Read-only access
      }

      // Picks the dialog's start folder. An empty box falls back to the "FGDB" recent folder, then
      // My Documents. An existing file gives its directory, or its root if it has none. A path
      // that does not exist gives "".
      string sourceFolderName = this.SourcePathName;
      if (string.IsNullOrEmpty(sourceFolderName))
      {
        sourceFolderName = DataConnectUtils.GetMostRecentFolder("FGDB");
        if (string.IsNullOrEmpty(sourceFolderName))
          sourceFolderName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
      }
      else if (System.IO.File.Exists(sourceFolderName))
      {
        string temp = string.Empty;
        try
        {
          temp = System.IO.Path.GetDirectoryName(sourceFolderName);
          if (string.IsNullOrEmpty(temp))
            temp = System.IO.Path.GetPathRoot(sourceFolderName);
        }
        catch (Exception) { }
        // If path parsing throws, the exception is swallowed and temp keeps whatever was last
        // assigned.
        sourceFolderName = temp;
      }
      else if (!System.IO.Directory.Exists(sourceFolderName))
        sourceFolderName = string.Empty;

      // An empty start folder leaves SelectedPath from the previous browse in place.
      if (!string.IsNullOrEmpty(sourceFolderName))
        _pFolderBrowserDialog.SelectedPath = sourceFolderName;

      PaletteSetAutoRollUpHelper.Disable();

      try
      {
        // Parented to the containing form; an InvalidOperationException is swallowed and leaves
        // the path unchanged.
        if (DialogResult.OK == _pFolderBrowserDialog.ShowDialog(this.FindForm()))
        {
          this.SourcePathName = _pFolderBrowserDialog.SelectedPath;
          DataConnectUtils.SetMostRecentFolder("FGDB", _pFolderBrowserDialog.SelectedPath);
        }
      }
      catch (InvalidOperationException)
      {
      }

      PaletteSetAutoRollUpHelper.Restore();
    }

    private void labelSourceFileName_Click(object sender, System.EventArgs e)
    {

    }
  }
}
