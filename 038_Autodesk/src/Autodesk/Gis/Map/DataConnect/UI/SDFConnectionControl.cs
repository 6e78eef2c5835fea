using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Autodesk.Gis.Map.UI;
using OSGeo.MapGuide;

using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Common;

using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// UserControl for SDF connection
    /// </summary>
    public class SDFConnectionControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label labelSourceFileName;
        private System.Windows.Forms.TextBox textBoxSourceFileName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Button buttonBrowseSourceFileName;
        private System.Windows.Forms.Button buttonConnect;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        protected IDataConnectPlugin _plugin = null;
        protected OpenFileDialog _pOpenFileDialog = null;
        public SDFConnectionControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Both text boxes share one handler, so any edit in either re-evaluates whether
            // Connect is enabled.
            textBoxConnectionName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            textBoxSourceFileName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            // KeepAlive keeps this control reachable until this point so it is not collected while
            // the call that touches it is still running; the same call ends the other members.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                GC.KeepAlive(this);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SDFConnectionControl));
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
            this.buttonBrowseSourceFileName.Image = global::AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(resources, "sdfbrowsesourcefile", null, false);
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
            // SDFConnectionControl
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
            this.Name = "SDFConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Set the current plugin that the UI control is attached to
        /// </summary>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            // A plugin is required; every later Connect click reads it, and a null one is rejected
            // here instead.
            if (null == plugin)
                throw new System.ArgumentNullException();
            _plugin = plugin;

            //If the passed in plugin has been already connected, 
            //Populate the fields with existing connection information
            if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                //Get the plugin's connection properties
                IDictionary properties = plugin.ConnectionProperties;

                //Set the connection name
                this.ConnectionName = plugin.FeatureSourceName;

                //Set the source file name
                MgFdoProperty pSourceFileName = (MgFdoProperty)properties["File"];
                // An existing connection with no "File" property shows an empty path rather than
                // failing.
                if (pSourceFileName != null)
                    this.SourceFileName = pSourceFileName.CurrentValue;
                else
                    this.SourceFileName = string.Empty;

            }
            //The passed in plugin has not been connected.
            //Generate connection name and keep other fields empty
            else
            {
                //Generate connection name
                this.ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                this.SourceFileName = string.Empty;
            }

        }

        /// <summary>
        /// Get the new connection name
        /// </summary>
        public string ConnectionName
        {
            // Trimming here means every caller, including the name handed on after connecting,
            // sees the name without surrounding spaces.
            get { string result = this.textBoxConnectionName.Text.Trim();
                GC.KeepAlive( this );
                return( result );
            }
            set { 
                this.textBoxConnectionName.Text = value;
                GC.KeepAlive( this );
             }
        }

        /// <summary>
        /// Get the new SDF file name
        /// </summary>
        public string SourceFileName
        {
            get { string result = this.textBoxSourceFileName.Text.Trim();
                GC.KeepAlive( this );
                return ( result );
            }
            set {
                this.textBoxSourceFileName.Text = value;
                GC.KeepAlive( this );
            }
        }

        /// <summary>
        /// Enable or disable controls
        /// </summary>
        protected void EnableControls()
        {
            // Both values are trimmed by their getters, so fields holding only whitespace keep
            // Connect disabled.
            this.buttonConnect.Enabled = ((!string.IsNullOrEmpty(this.ConnectionName)) &&
                (!string.IsNullOrEmpty(this.SourceFileName)));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Override ProcessCmdkey to trigger 'Connect' button when
        /// user pressed 'Enter' on one of the textboxes
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
        {
            // Enter triggers Connect only while the button is enabled, so with an empty field the
            // key falls through to normal handling.
            if (keyData == Keys.Enter && this.buttonConnect.Enabled)
            {
                this.buttonConnect.PerformClick();
                GC.KeepAlive( this );
                return true;
            }

            return base.ProcessCmdKey (ref msg, keyData);
        }
        /// <summary>
        ///The event handler for textboxes' TextChanged events
        /// </summary>
        protected void Controls_TextChanged(object sender, System.EventArgs e)
        {
            //Enable/disable the 'Connect' button
            this.EnableControls();
        }

        /// <summary>
        ///The event handler for the 'Browse for Source File name' button
        /// </summary>
        protected void buttonBrowseSourceFileName_Click(object sender, System.EventArgs e)
        {
            //Lazy loading the OpenFileDialog
            if (null == this._pOpenFileDialog)
            {
                // The dialog is created once and reused, so its last folder and filter persist
                // across browses for the life of the control.
                this._pOpenFileDialog = new OpenFileDialog();
                this._pOpenFileDialog.Filter = UIRes.ResourceMgr.Instance.GetString("SDF.Connection.File.Filters");
                // RestoreDirectory returns the process working directory to its prior value after
                // browsing.
                this._pOpenFileDialog.RestoreDirectory = true;
            }

            //initialize folder/file
            string fileName = this.SourceFileName;
            // A typed path that is an existing file preselects that file, one that is an existing
            // folder opens the dialog there, and anything else clears the previous selection.
            if (File.Exists(fileName))
                this._pOpenFileDialog.FileName = fileName;
            else if (Directory.Exists(fileName))
                this._pOpenFileDialog.InitialDirectory = fileName;
            else
                this._pOpenFileDialog.FileName = string.Empty;

            //Disable the PalettSsetAutoRollUnHelper, otherwise openFileDialog cause the Palette collapse
            PaletteSetAutoRollUpHelper.Disable();

            //create a modal dialog
            try
            {
                if (DialogResult.OK == this._pOpenFileDialog.ShowDialog(this.FindForm()))
                {
                    this.SourceFileName = _pOpenFileDialog.FileName;
                }
            }
            catch(System.InvalidOperationException)
            {
            }

            //Reenable the PalettSsetAutoRollUnHelper
            PaletteSetAutoRollUpHelper.Restore();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The event handler for the 'Connect' button
        /// </summary>
        protected void buttonConnect_Click(object sender, System.EventArgs e)
        {
            WaitCursor pWaitCursor = null;
            IDataConnectPlugin plugin = _plugin;
            if (null == plugin)
                return;

            //If plugin has already been connected, no need to do anything else
            //Otherwise try to create the feature source
            if (plugin.ConnectionState != ConnectionState.ConnectionState_Open)
            {
                ConnectionState dataState;
                using (pWaitCursor = new WaitCursor())
                {
                    // Connect runs inside the using block so the wait cursor is restored even if
                    // Connect throws; the resulting state is checked only after the cursor is
                    // gone.
                    dataState = _plugin.Connect();
                }
                if (ConnectionState.ConnectionState_Open == dataState)
                {
                    // The trimmed connection name from the text box, not the plugin's stored name,
                    // is the one passed on as the connected feature source.
                    IDataConnectUI dataConnectUI = _plugin.DataConnectUI; string connectionName = ConnectionName; dataConnectUI.ConnectedToFeatureSource(connectionName);
                }
                else
                {
                    // The error is pushed first so the stack dialog shown next has the
                    // failed-connection message in it.
                    DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
                    DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                }
                    
            }

            GC.KeepAlive(this);
        }
    }
}
