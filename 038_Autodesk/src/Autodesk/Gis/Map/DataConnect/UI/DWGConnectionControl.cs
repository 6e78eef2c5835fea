/*
 * Lets the user enter a connection name and a drawing source file path, browse for that file, and
 * connect through a plugin. SetPlugin loads both fields from the plugin's existing feature source,
 * where the path comes from its "File" connection property; for a new source it generates a unique
 * name and clears the path. Edits to either text box re-check the connect button, which is enabled
 * only when both trimmed values are non-empty. The connect click runs the plugin's Connect under a
 * wait cursor, then either tells the plugin's UI which name it connected to or pushes and shows an
 * error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using OSGeo.MapGuide;


using Autodesk.Gis.Map.UI;

using DataConnectHelper = Autodesk.Gis.Map.DataConnect.Helper;

using ODBC = System.Data.Odbc;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	public class DWGConnectionControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelSourceFileName;
		private System.Windows.Forms.TextBox textBoxSourceFileName;
		private System.Windows.Forms.Label labelConnectionName;
		private System.Windows.Forms.TextBox textBoxConnectionName;
		private System.Windows.Forms.Button buttonBrowseSourceFileName;
		private System.Windows.Forms.Button buttonConnect;
		private System.ComponentModel.Container components;
		protected IDataConnectPlugin _plugin;
		/// <summary>
		/// Null until the first browse click, then kept, so later browses reuse the same filter and
		/// restored-directory setting.
		/// </summary>
		protected System.Windows.Forms.OpenFileDialog _pOpenFileDialog;

		////////////////////////////////////////////////////////////////////////////
		public DWGConnectionControl()
        {
			InitializeComponent();
			
			_plugin = null;
			_pOpenFileDialog = null;
			
			// Both boxes share one handler so the button state follows whichever field changes.
			this.textBoxConnectionName.TextChanged += new EventHandler(Controls_TextChanged);
			this.textBoxSourceFileName.TextChanged += new EventHandler(Controls_TextChanged);
        }
        
		protected override void Dispose(bool disposing)
        {
        	if (disposing)
        	{
            	if (components != null)
            	{
                   components.Dispose();
            	}
        	}
        	base.Dispose(disposing);
		}

        ////////////////////////////////////////////////////////////////////////////
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DWGConnectionControl));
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
			// DWGConnectionControl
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
			this.Name = "DWGConnectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		
		////////////////////////////////////////////////////////////////////////////
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			if (null == plugin)
				throw new System.ArgumentNullException();
			
			_plugin = plugin;
			if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
			{
				IDictionary connectionProperties = plugin.ConnectionProperties;
				
				this.ConnectionName = plugin.FeatureSourceName;
				
				// A null entry under "File" leaves the path box empty rather than holding a stale
				// value.
				MgFdoProperty property = (MgFdoProperty)connectionProperties["File"];
				if (null != property)
				{
					this.SourceFileName = property.CurrentValue;
				}
				else
				{
					this.SourceFileName = string.Empty;
				}
			}
			else
			{
				this.ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
				this.SourceFileName = string.Empty;
			}
		}
		
		////////////////////////////////////////////////////////////////////////////
		public string ConnectionName
		{
			get
			{
				string ret = textBoxConnectionName.Text.Trim();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
				textBoxConnectionName.Text = value;
				GC.KeepAlive(this);
			}
		}

		////////////////////////////////////////////////////////////////////////////
		public string SourceFileName
		{
			get
			{
				string ret = textBoxSourceFileName.Text.Trim();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
				textBoxSourceFileName.Text = value;
				GC.KeepAlive(this);
			}
		}

		////////////////////////////////////////////////////////////////////////////
		protected void EnableControls()
		{
			// For example, name "Conn1" with path "  " gives an empty trimmed path, so the button
			// stays disabled.
			bool bEnable = !string.IsNullOrEmpty(this.ConnectionName) &&
			               !string.IsNullOrEmpty(this.SourceFileName);
			buttonConnect.Enabled = bEnable;
			GC.KeepAlive(this);
		}
		
		////////////////////////////////////////////////////////////////////////////
		protected void Controls_TextChanged(object sender, EventArgs e)
		{
			EnableControls();
		}
		
		////////////////////////////////////////////////////////////////////////////
		protected void buttonBrowseSourceFileName_Click(object sender, EventArgs e)
		{
            // The dialog is built on first use only; its filter text comes from the resource
            // manager.
            if (null == _pOpenFileDialog)
            {
                _pOpenFileDialog = new OpenFileDialog();
                _pOpenFileDialog.Filter = UIRes.ResourceMgr.Instance.GetString(@"DWG.Connection.File.Filters");
                _pOpenFileDialog.RestoreDirectory = true;
            }
			
		    string strSourceFileName = this.SourceFileName;
		    
			//
			// IF the specified source file name IS a file
			// THEN SET the file name in the open dialog to the file
			// ELSE SET the directory in the open dialog to the directory
			//
			if (System.IO.File.Exists(strSourceFileName))
			{
				_pOpenFileDialog.FileName = strSourceFileName;
			}
			else if (System.IO.Directory.Exists(strSourceFileName))
			{
				_pOpenFileDialog.InitialDirectory = strSourceFileName;
			}
			else
			{
				_pOpenFileDialog.FileName = string.Empty;
			}
			
			// An InvalidOperationException from showing the dialog is swallowed, leaving the path
			// unchanged.
			try
			{
				if (DialogResult.OK == _pOpenFileDialog.ShowDialog(this.FindForm()))
				{
					// Setting the path raises TextChanged, so the connect button is re-evaluated
					// with the new file.
					this.SourceFileName = _pOpenFileDialog.FileName;
				}
			}
			catch (InvalidOperationException)
			{
				//ignore
			}
			
			GC.KeepAlive(this);
		}

		////////////////////////////////////////////////////////////////////////////
		protected void buttonConnect_Click(object sender, EventArgs e)
		{
			WaitCursor waitCursor = null;
			IDataConnectPlugin plugin = _plugin;
			// Nothing happens when no plugin has been set or the plugin is already open.
			if (null != plugin && plugin.ConnectionState != OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open)
            {
                OSGeo.FDO.Connections.ConnectionState connectionState;
                // The wait cursor is disposed as soon as Connect returns, so the result handling
                // below, including any error dialog, runs with the normal cursor.
                using (waitCursor = new WaitCursor())
                {
                    connectionState = _plugin.Connect();
                }
                    
                if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open == connectionState)
                {

                    // The trimmed connection name from the text box is what gets reported.
                    _plugin.DataConnectUI.ConnectedToFeatureSource(this.ConnectionName);
                }
                else
                {
                    // The failure message is pushed onto the error stack first, so the stack
                    // dialog shown next includes it.
                    DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString(@"Connection.Error.FailedToConnect"));
                    DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString(@"AcMapDataConnectUI.PaletteSet.Name"));
                }
			}
			GC.KeepAlive(this);
		}
	}
}
