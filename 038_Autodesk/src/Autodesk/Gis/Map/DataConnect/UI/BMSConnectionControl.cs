/*
 * Shows a connection name box and a connect button, and enables the button only while the trimmed
 * name is not empty. SetPlugin must be called before use: it throws on null, stores the plugin,
 * and fills the name either from the plugin's existing feature source name or from a unique name
 * built from the plugin's default prefix. Filling the name raises TextChanged, which re-checks the
 * button, so the button state matches the name as soon as SetPlugin returns. Pressing Enter clicks
 * the button, but only while it is enabled.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Autodesk.Gis.Map.UI;

using DataConnectHelper = Autodesk.Gis.Map.DataConnect.Helper;

using ODBC = System.Data.Odbc;
using Microsoft.Win32;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	public partial class BMSConnectionControl : System.Windows.Forms.UserControl
	{
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Button buttonConnect;
        private System.ComponentModel.Container components;
        protected IDataConnectPlugin _plugin;

        public BMSConnectionControl()
		{
			InitializeComponent();
			
			_plugin = null;
			
			// This is hooked after InitializeComponent because the text box exists only from then
			// on.
			this.textBoxConnectionName.TextChanged += new EventHandler(Controls_TextChanged);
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BMSConnectionControl));
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.SuspendLayout();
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
            // buttonConnect
            // 
            resources.ApplyResources(this.buttonConnect, "buttonConnect");
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // BMSConnectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Name = "BMSConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			if (null == plugin)
				throw new System.ArgumentNullException();
			
			_plugin = plugin;
						
			if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
			{
				this.ConnectionName = plugin.FeatureSourceName;
			}
			else
			{
				this.ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
			}
			GC.KeepAlive(this);
		}
		
		public string ConnectionName
		{
			get
			{
				// Trimming means a name of only spaces reads as empty.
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

		protected void EnableControls()
		{
			// For example, a name of "   " reads as "" here, so the button is disabled.
			buttonConnect.Enabled  = ((this.ConnectionName != string.Empty));
			GC.KeepAlive(this);
		}
		
        [return: MarshalAs(UnmanagedType.U1)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// When Enter arrives and the button is disabled, the key falls through to normal base
			// handling instead of being consumed.
			if (keyData == Keys.Enter)
			{
				if (buttonConnect.Enabled)
				{
					buttonConnect.PerformClick();
					GC.KeepAlive(this);
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected void Controls_TextChanged(object sender, EventArgs e)
		{
			EnableControls();
		}
	}
}
