/*
 * A WinForms control that collects a connection name and service address, plus hidden portal, SRS
 * and client ID fields, for a data-connect plugin, and opens the connection. SetPlugin has to be
 * called first, because the Connect click does nothing while no plugin is set. SetPlugin fills the
 * fields either from the plugin's existing feature source, with name and address locked, or with a
 * generated unique name and an empty, editable address. Text changes in the name and address boxes
 * decide whether Connect is enabled, and Enter presses it when it is. A click asks the plugin to
 * connect, then reports success to the plugin's UI or shows the error stack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using OSGeo.MapGuide;
using Autodesk.Gis.Map.UI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class AgolConnectionControl : UserControl
    {

        /// <summary>
        /// Stays null until SetPlugin runs, and while it is null buttonConnect_Click does nothing.
        /// </summary>
        protected IDataConnectPlugin _plugin = null;

        public AgolConnectionControl()
        {
            try
            {
                InitializeComponent();

                // These three boxes are never shown, but they still hold the values set through
                // PortalUrl, SRS and ClientId, and the plugin reads those values back.
                this.textBoxPortal.Visible = false;
                this.textBoxSRS.Visible = false;
                this.textBoxClientId.Visible = false;

                // Only the name and address feed the Connect button's state; edits to the hidden
                // fields never re-evaluate it.
                this.textBoxConnectionName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
                this.textBoxUrl.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            }
            catch
            {
                // Releases whatever InitializeComponent created before the failure, then rethrows
                // the original exception.
                this.Dispose();
                throw;
            }
        }

        public void SetPlugin(IDataConnectPlugin plugin)
        {
            if (null == plugin)
            {
                throw new ArgumentNullException();
            }
            _plugin = plugin;

            // A non-empty FeatureSourceName means an existing feature source is being shown, so
            // its stored properties are loaded instead of defaults.
            if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                IDictionary connectProperties = plugin.ConnectionProperties;
                ConnectionName = plugin.FeatureSourceName;

                // If a key is absent or its value is not an MgFdoProperty, the `as` cast yields
                // null and the field is cleared to empty rather than keeping text from an earlier
                // plugin.
                MgFdoProperty pProperty = connectProperties["URL"] as MgFdoProperty;
                if (pProperty != null)
                {
                    Url = pProperty.CurrentValue;
                }
                else
                {
                    Url = string.Empty;
                }

                pProperty = connectProperties["PortalURL"] as MgFdoProperty;
                if (pProperty != null)
                {
                    PortalUrl = pProperty.CurrentValue;
                }
                else
                {
                    PortalUrl = string.Empty;
                }

                pProperty = connectProperties["SRS"] as MgFdoProperty;
                if (pProperty != null)
                {
                    SRS = pProperty.CurrentValue;
                }
                else
                {
                    SRS = string.Empty;
                }

                pProperty = connectProperties["ClientID"] as MgFdoProperty;
                if (pProperty != null)
                {
                    ClientId = pProperty.CurrentValue;
                }
                else
                {
                    ClientId = string.Empty;
                }
                ShowControls(true);
                // The name and address of an existing source are read-only. Setting them above
                // raised TextChanged, so Connect is already enabled if both are non-empty.
                this.textBoxConnectionName.Enabled = false;
                this.textBoxUrl.Enabled = false;
            }
            else
            {
                // A new source gets a generated name from the plugin's prefix and an empty
                // address, so the user must type an address before EnableControls allows Connect.
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                Url = string.Empty;
                // With true, the name, address and Connect button are visible and the name and
                // address are editable.
                ShowControls(true);
                this.textBoxConnectionName.Enabled = true;
                this.textBoxUrl.Enabled = true;
            }
        }

        public string ConnectionName
        {
            get
            {
                // Trimming makes a name of only spaces read as empty, which keeps Connect
                // disabled.
                string strRet = this.textBoxConnectionName.Text.Trim(); // displayed without spaces - but maybe user pasted it into field

                return strRet;
            }
            set
            {
                this.textBoxConnectionName.Text = value;
            }
        }

        public string Url
        {
            get
            {
                return this.textBoxUrl.Text.Trim();
            }
            set
            {
                this.textBoxUrl.Text = value;
            }
        }
         
        public string PortalUrl
        {
          get
          {
            return this.textBoxPortal.Text.Trim();
          }
          set
          {
            this.textBoxPortal.Text = value;
          }
        }

        public string SRS
        {
          get
          {
            return this.textBoxSRS.Text.Trim();
          }
          set
          {
            this.textBoxSRS.Text = value;
          }
        }

        public string ClientId
        {
          get
          {
            return this.textBoxClientId.Text.Trim();
          }
          set
          {
            this.textBoxClientId.Text = value;
          }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Detect if Enter key was pressed while connecting is possible
            if (keyData == Keys.Enter && this.buttonConnect.Enabled)
            {
                // Returning true consumes the Enter key so the parent form does not also act on
                // it. The check is on Enabled only, not on visibility.
                this.buttonConnect.PerformClick();

                return true;
            }
            else
            {
                // Allow the default behavior for all other keys
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void buttonConnect_Click(object sender, EventArgs e)
        {
            if (null != this._plugin)
            {
                // If the plugin is already open, the click is a no-op; no reconnect or notice
                // happens.
                if (_plugin.ConnectionState != OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open)
                {
                    OSGeo.FDO.Connections.ConnectionState state;
                    // The using block restores the cursor when Connect returns or throws.
                    using (WaitCursor pWait = new WaitCursor())
                    {
                        state = _plugin.Connect();
                    }

                    if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open == state)
                    {
                        // Passes the trimmed name from the text box, which for an existing source
                        // is the plugin's FeatureSourceName.
                        this._plugin.DataConnectUI.ConnectedToFeatureSource(ConnectionName);
                    }
                    else
                    {
                        // The localized message is pushed onto the error stack first, so the
                        // dialog shown next, titled with the palette set name, includes it.
                        string strError = UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect");
                        DataConnectUtils.PushError(strError);
                        DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }
            }
        }

        private void Controls_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        private void EnableControls()
        {
            // Both trimmed values must be non-empty. For example, a name of "ArcGISOnline_1" with
            // an address of "   " leaves Connect disabled.
            this.buttonConnect.Enabled = (!string.IsNullOrEmpty(this.ConnectionName)
                                          && !string.IsNullOrEmpty(this.Url));
        }

        /// <summary>
        /// The prompt label is visible exactly when the name, address and button are hidden. The
        /// hidden portal, SRS and client ID boxes are not touched here.
        /// </summary>
        private void ShowControls(bool isShow)
        {
          this.labelPrompt.Visible = !isShow;
          this.labelConnectionName.Visible = isShow;
          this.labelUrl.Visible = isShow;
          this.textBoxConnectionName.Visible = isShow;
          this.textBoxUrl.Visible = isShow;
          this.buttonConnect.Visible = isShow;
        }


        #region Protected Override Functions

        /// <summary>
        /// The designer container is disposed before the base, and the finally block ensures
        /// base.Dispose still runs if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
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
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgolConnectionControl));
          this.labelPrompt = new System.Windows.Forms.Label();
          this.buttonConnect = new System.Windows.Forms.Button();
          this.textBoxConnectionName = new System.Windows.Forms.TextBox();
          this.labelConnectionName = new System.Windows.Forms.Label();
          this.textBoxUrl = new System.Windows.Forms.TextBox();
          this.labelUrl = new System.Windows.Forms.Label();
          this.textBoxPortal = new System.Windows.Forms.TextBox();
          this.textBoxSRS = new System.Windows.Forms.TextBox();
          this.textBoxClientId = new System.Windows.Forms.TextBox();
          this.SuspendLayout();
          // 
          // labelPrompt
          // 
          resources.ApplyResources(this.labelPrompt, "labelPrompt");
          this.labelPrompt.Name = "labelPrompt";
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
          // textBoxUrl
          // 
          resources.ApplyResources(this.textBoxUrl, "textBoxUrl");
          this.textBoxUrl.Name = "textBoxUrl";
          // 
          // labelUrl
          // 
          resources.ApplyResources(this.labelUrl, "labelUrl");
          this.labelUrl.Name = "labelUrl";
          // 
          // textBoxPortal
          // 
          resources.ApplyResources(this.textBoxPortal, "textBoxPortal");
          this.textBoxPortal.Name = "textBoxPortal";
          // 
          // textBoxSRS
          // 
          resources.ApplyResources(this.textBoxSRS, "textBoxSRS");
          this.textBoxSRS.Name = "textBoxSRS";
          // 
          // textBoxClientId
          // 
          resources.ApplyResources(this.textBoxClientId, "textBoxClientId");
          this.textBoxClientId.Name = "textBoxClientId";
          // 
          // AgolConnectionControl
          // 
          resources.ApplyResources(this, "$this");
          this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
          this.Controls.Add(this.textBoxClientId);
          this.Controls.Add(this.textBoxSRS);
          this.Controls.Add(this.textBoxPortal);
          this.Controls.Add(this.labelUrl);
          this.Controls.Add(this.buttonConnect);
          this.Controls.Add(this.textBoxConnectionName);
          this.Controls.Add(this.labelConnectionName);
          this.Controls.Add(this.textBoxUrl);
          this.Controls.Add(this.labelPrompt);
          this.Name = "AgolConnectionControl";
          this.ResumeLayout(false);
          this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Created in InitializeComponent. The code above assumes they exist, so
        /// InitializeComponent must run before any property is used.
        /// </summary>
        private System.Windows.Forms.Label labelPrompt;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxUrl;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.TextBox textBoxPortal;
        private System.Windows.Forms.TextBox textBoxSRS;
        private System.Windows.Forms.TextBox textBoxClientId;
    }
}
