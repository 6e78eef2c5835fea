/*
 * A WinForms user control that gathers connection settings for a data source, either as a folder
 * on disk on the first tab or as a server database (Oracle, PostgreSQL or SQL Server) on the
 * second tab, and then asks a plugin to connect. SetPlugin must be called first: it copies the
 * plugin's stored connection properties into the controls, or blanks them under a generated unique
 * name, and the connect handler later uses the plugin it stored. The string properties wrap the
 * controls and trim on read, and each edit leads to EnableControls, which decides whether the
 * login and connect buttons are enabled. On the server tab, connecting is allowed only after the
 * login dialog succeeds, and that step also fills the version list from the validated connection.
 * MgFdoProperty holds one connection property and chooses its effective value from its entered
 * value, its default and its list of allowed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using OSGeo.FDO.Connections;
using OSGeo.FDO.ClientServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.UI;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using AcMapThemeUtilMgd;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ArcGISProConnectionControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnFGDb;
        private System.Windows.Forms.Label lblPersonalGDB;
        private System.Windows.Forms.Label lblArcSDEServerName;
        private System.Windows.Forms.ComboBox comboServerName;
        private System.Windows.Forms.Label lblInstanceName;
        private System.Windows.Forms.TextBox txtInstanceName;
        private System.Windows.Forms.Button btnArcSDELogin;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox txtDataStore;
        private System.Windows.Forms.Label lblDataStore;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.ComboBox cbVersion;
        private System.Windows.Forms.TabPage tabPersonalGDB;
        private System.Windows.Forms.TabPage tabArcSDEGDB;
        /// <summary>
        /// The selected tab index is the connection mode: 0 is the folder ("FILE") tab and 1 is the
        /// server ("SDE") tab, as Mode, ConnectionParametersValid and EnableControls read it.
        /// </summary>
        internal System.Windows.Forms.TabControl tabControlConnections;

        /// <summary>
        /// Null until SetPlugin runs; it supplies the stored properties, the provider name used at
        /// login and the Connect call.
        /// </summary>
        protected IDataConnectPlugin _plugin;
        protected RdbmsVersionsCtrlHelper _rdbmsVersionsCtrlHelper;
        protected bool _bDataStoresNeedUpdating;
        /// <summary>
        /// Credentials live in fields rather than controls; they come either from the stored
        /// properties or from the login dialog.
        /// </summary>
        protected string _strUserName;
        protected string _strPassword;
        protected bool _bRememberPassword;
        protected bool _bWindowsAuthentication;
        /// <summary>
        /// Gates the connect button on the server tab. Changing the server, the instance or the
        /// credentials clears it, and it is set only by a confirmed login or by restoring
        /// remembered credentials.
        /// </summary>
        protected bool _bLoginSuccess;

        /// <summary>
        /// Values of the stored "Mode" property, mapped to tab 0 and tab 1 by the Mode property.
        /// </summary>
        private static string k_strModeFile = "FILE";
        private static string k_strModeSDE = "SDE";
        /// <summary>
        /// An AUTHENTICATION_MODE value equal to this string turns on WindowsAuthentication in
        /// SetPlugin.
        /// </summary>
        private static string k_strAuModeOSA = "OSA";
        private static string k_strAuModeDBMS = "DBMS";

        /// <summary>
        /// Constructor
        /// </summary>
        public ArcGISProConnectionControl()
        {
           _plugin = null;
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();

                // InitializeComponent selects index 0 ("Oracle"), so the data store box starts
                // hidden; comboServerName_SelectedIndexChanged applies the same rule later.
                if (this.comboServerName.SelectedIndex != 0)
                {
                    this.txtDataStore.Visible = true;
                    this.lblDataStore.Visible = true;
                }
                else
                {
                    this.txtDataStore.Visible = false;
                    this.lblDataStore.Visible = false;
                }

                // GC.KeepAlive keeps this instance reachable until this point; the same call ends
                // most members below.
                GC.KeepAlive(this);
            }
            catch 
            {
                // If building the child controls throws, the base control is disposed before the
                // exception is rethrown.
                base.Dispose(true);

                throw;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes sure the base control is disposed even if releasing the
                // components throws.
                try
                {
                    dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        private void dispose()
        {
            // The components container is released only when it has been assigned.
            if (null != components)
            {
                components.Dispose();
            }

            GC.KeepAlive(this);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        internal void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArcGISProConnectionControl));
            this.buttonConnect = new System.Windows.Forms.Button();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnFGDb = new System.Windows.Forms.Button();
            this.lblPersonalGDB = new System.Windows.Forms.Label();
            this.lblArcSDEServerName = new System.Windows.Forms.Label();
            this.comboServerName = new System.Windows.Forms.ComboBox();
            this.lblInstanceName = new System.Windows.Forms.Label();
            this.txtInstanceName = new System.Windows.Forms.TextBox();
            this.btnArcSDELogin = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.txtDataStore = new System.Windows.Forms.TextBox();
            this.lblDataStore = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.cbVersion = new System.Windows.Forms.ComboBox();
            this.tabControlConnections = new System.Windows.Forms.TabControl();
            this.tabPersonalGDB = new System.Windows.Forms.TabPage();
            this.tabArcSDEGDB = new System.Windows.Forms.TabPage();
            this.tabControlConnections.SuspendLayout();
            this.tabPersonalGDB.SuspendLayout();
            this.tabArcSDEGDB.SuspendLayout();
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
            this.textBoxConnectionName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            // 
            // labelConnectionName
            // 
            resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
            this.labelConnectionName.Name = "labelConnectionName";
            // 
            // txtFileName
            // 
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.TextChanged += new System.EventHandler(this.txtFileName_TextChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // btnFGDb
            // 
            resources.ApplyResources(this.btnFGDb, "btnFGDb");
            this.btnFGDb.Name = "btnFGDb";
            this.btnFGDb.UseVisualStyleBackColor = true;
            this.btnFGDb.Image = AcMapTifImage.LoadFromResourceThemeAware(resources, "browsesourcefolder", null, false);
            this.btnFGDb.Click += new System.EventHandler(this.btnFGDb_Click);
            // 
            // lblPersonalGDB
            // 
            resources.ApplyResources(this.lblPersonalGDB, "lblPersonalGDB");
            this.lblPersonalGDB.Name = "lblPersonalGDB";
            // 
            // lblArcSDEServerName
            // 
            resources.ApplyResources(this.lblArcSDEServerName, "lblArcSDEServerName");
            this.lblArcSDEServerName.Name = "lblArcSDEServerName";
            // 
            // comboServerName
            // 
            resources.ApplyResources(this.comboServerName, "comboServerName");
            this.comboServerName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboServerName.FormattingEnabled = true;
            this.comboServerName.Items.AddRange(new object[] {
            "Oracle",
            "PostgreSQL",
            "SQL Server"});
            this.comboServerName.SelectedIndex = 0;
            this.comboServerName.Name = "comboServerName";
            this.comboServerName.SelectedIndexChanged += new System.EventHandler(this.comboServerName_SelectedIndexChanged);
            // 
            // lblInstanceName
            // 
            resources.ApplyResources(this.lblInstanceName, "lblInstanceName");
            this.lblInstanceName.Name = "lblInstanceName";
            // 
            // txtInstanceName
            // 
            resources.ApplyResources(this.txtInstanceName, "txtInstanceName");
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            // 
            // btnArcSDELogin
            // 
            resources.ApplyResources(this.btnArcSDELogin, "btnArcSDELogin");
            this.btnArcSDELogin.Name = "btnArcSDELogin";
            this.btnArcSDELogin.UseVisualStyleBackColor = true;
            this.btnArcSDELogin.Enabled = false;
            this.btnArcSDELogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // txtDataStore
            // 
            resources.ApplyResources(this.txtDataStore, "txtDataStore");
            this.txtDataStore.Name = "txtDataStore";
            this.txtDataStore.TextChanged += new System.EventHandler(this.Controls_TextChanged);
            // 
            // lblDataStore
            // 
            resources.ApplyResources(this.lblDataStore, "lblDataStore");
            this.lblDataStore.Name = "lblDataStore";
            // 
            // lblVersion
            // 
            resources.ApplyResources(this.lblVersion, "lblVersion");
            this.lblVersion.Name = "lblVersion";
            // 
            // cbVersion
            // 
            resources.ApplyResources(this.cbVersion, "cbVersion");
            this.cbVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVersion.FormattingEnabled = true;
            this.cbVersion.Items.AddRange(new object[] {
            resources.GetString("cbVersion.Items")});
            this.cbVersion.Name = "cbVersion";
            // 
            // tabControlConnections
            // 
            resources.ApplyResources(this.tabControlConnections, "tabControlConnections");
            this.tabControlConnections.Controls.Add(this.tabPersonalGDB);
            this.tabControlConnections.Controls.Add(this.tabArcSDEGDB);
            this.tabControlConnections.Name = "tabControlConnections";
            this.tabControlConnections.SelectedIndex = 0;
            this.tabControlConnections.SelectedIndexChanged += new System.EventHandler(this.tabControlConnections_SelectedIndexChanged);
            // 
            // tabPersonalGDB
            // 
            this.tabPersonalGDB.Controls.Add(this.txtFileName);
            this.tabPersonalGDB.Controls.Add(this.btnFGDb);
            this.tabPersonalGDB.Controls.Add(this.lblPersonalGDB);
            resources.ApplyResources(this.tabPersonalGDB, "tabPersonalGDB");
            this.tabPersonalGDB.Name = "tabPersonalGDB";
            this.tabPersonalGDB.UseVisualStyleBackColor = true;
            // 
            // tabArcSDEGDB
            // 
            this.tabArcSDEGDB.Controls.Add(this.cbVersion);
            this.tabArcSDEGDB.Controls.Add(this.comboServerName);
            this.tabArcSDEGDB.Controls.Add(this.txtInstanceName);
            this.tabArcSDEGDB.Controls.Add(this.txtDataStore);
            this.tabArcSDEGDB.Controls.Add(this.btnArcSDELogin);
            this.tabArcSDEGDB.Controls.Add(this.lblArcSDEServerName);
            this.tabArcSDEGDB.Controls.Add(this.lblInstanceName);
            this.tabArcSDEGDB.Controls.Add(this.lblVersion);
            this.tabArcSDEGDB.Controls.Add(this.lblDataStore);
            resources.ApplyResources(this.tabArcSDEGDB, "tabArcSDEGDB");
            this.tabArcSDEGDB.Name = "tabArcSDEGDB";
            this.tabArcSDEGDB.UseVisualStyleBackColor = true;
            // 
            // Control
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControlConnections);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Name = "MapDataConnectPlugin";
            this.tabControlConnections.ResumeLayout(false);
            this.tabPersonalGDB.ResumeLayout(false);
            this.tabPersonalGDB.PerformLayout();
            this.tabArcSDEGDB.ResumeLayout(false);
            this.tabArcSDEGDB.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="plugin"></param>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            // A null plugin is rejected before any state changes.
            if (null == plugin)
            {
                throw new ArgumentNullException();
            }

            _plugin = plugin;
            // Starts out not logged in; only a restored remembered password below sets the flag
            // again.
            _bLoginSuccess = false;

            // A non-empty feature source name means an existing connection is being edited, so its
            // stored properties are loaded; otherwise defaults for a new connection are used.
            if (false == string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                IDictionary dict = plugin.ConnectionProperties;

                ConnectionName = plugin.FeatureSourceName;

                string strAuthenticationMode;

                // A missing Mode defaults to the folder tab, and any stored value other than
                // "FILE" selects the server tab. Assigning Mode switches the tab, and that fires
                // EnableControls.
                if (null != dict["Mode"])
                {
                    string strMode = ((MgFdoProperty)dict["Mode"]).CurrentValue;

                    if (true == k_strModeFile.Equals(strMode))
                    {
                        Mode = k_strModeFile;
                    }
                    else
                    {
                        Mode = k_strModeSDE;
                    }
                }
                else
                {
                    Mode = k_strModeFile;
                }

                if (null != dict["FileLocation"])
                {
                    FileLocation = ((MgFdoProperty)dict["FileLocation"]).CurrentValue;
                }
                else
                {
                    FileLocation = "";
                }

                // ServerName is assigned before InstanceName and DataStoreName because changing
                // the server selection can run comboServerName_SelectedIndexChanged, which blanks
                // the instance, data store and credentials.
                if (null != dict["SDE Server"])
                {
                    ServerName = ((MgFdoProperty)dict["SDE Server"]).CurrentValue;
                }
                else
                {
                    ServerName = "";
                }

                if (null != dict["SDE Instance"])
                {
                    InstanceName = ((MgFdoProperty)dict["SDE Instance"]).CurrentValue;
                }
                else
                {
                    InstanceName = "";
                }

                if (null != dict["SDE Datastore"])
                {
                    DataStoreName = ((MgFdoProperty)dict["SDE Datastore"]).CurrentValue;
                }
                else
                {
                    DataStoreName = "";
                }

                if (null != dict["Version"])
                {
                    VersionName = ((MgFdoProperty)dict["Version"]).CurrentValue;
                }
                else
                {
                    VersionName = "";
                }

                // Only the value "OSA" enables Windows authentication; an absent property or any
                // other value leaves it off.
                if (null != dict["AUTHENTICATION_MODE"])
                {
                    strAuthenticationMode = ((MgFdoProperty)dict["AUTHENTICATION_MODE"]).CurrentValue;

                    if (true == k_strAuModeOSA.Equals(strAuthenticationMode))
                    {
                        WindowsAuthentication = true;
                    }
                    else
                    {
                        WindowsAuthentication = false;
                    }
                }
                else
                {
                    WindowsAuthentication = false;
                }

                //
                // Restore login information.
                //
                if(null != dict[_plugin.PasswordRememberedParameterKey])
                {
                    //
                    // User name.
                    //
                    if (null != dict["Username"])
                    {
                        // The user name is restored only when the remembered-password key, named
                        // by the plugin, is present in the dictionary.
                        UserName = ((MgFdoProperty)dict["Username"]).CurrentValue;
                    }
                    else
                    {
                        UserName = "";
                    }

                    //
                    // Password.
                    //
                    if (null != dict["Password"])
                    {
                        Password = ((MgFdoProperty)dict["Password"]).CurrentValue;
                    }
                    else
                    {
                        Password = "";
                    }

                    //
                    // Remember password.
                    //
                    RememberPassword = true;

                    // Has to come after the assignments above, because the ServerName,
                    // InstanceName, UserName and Password setters all clear the login flag;
                    // remembered credentials count as a login that already succeeded.
                    _bLoginSuccess = true;
                }
                else
                {
                    // Without remembered credentials the user must log in again before the server
                    // connection can be used.
                    UserName = "";
                    Password = "";
                    RememberPassword = false;
                }
            }
            else
            {
                // A new connection gets a generated unique name built from the plugin's prefix.
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                FileLocation = "";
                ServerName = "";
                InstanceName = "";
                DataStoreName = "";
                VersionName = "";
                // The version list stays empty and disabled until a login fills it from the
                // server.
                cbVersion.Items.Clear();
                cbVersion.Enabled = false;
                UserName = "";
                Password = "";
                RememberPassword = false;
            }

            // Refreshes the button states against the values just loaded.
            EnableControls();
        }

        /// <summary>
        /// 
        /// </summary>
        public string ConnectionName
        {
            get
            {
                // Trims on read only, so a value of spaces reads back as empty and fails the
                // IsNullOrEmpty checks.
                string strName = textBoxConnectionName.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                textBoxConnectionName.Text = value;
                GC.KeepAlive(this);
            }
        }

        public string FileLocation
        {
            get
            {
                string strName = txtFileName.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                txtFileName.Text = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string Mode
        {
            get
            {
                // Any tab index other than 0 or 1 yields null.
                switch (tabControlConnections.SelectedIndex)
                {
                    case 0 :
                        return k_strModeFile;
                    case 1 :
                        return k_strModeSDE;
                    default  :
                        break;
                }

                return null;
            }
            set
            {
                // A null value throws when Equals is called on it, and a string that is neither
                // mode leaves the tab unchanged.
                if (true == value.Equals(k_strModeFile))
                {
                    tabControlConnections.SelectedIndex = 0;
                }
                else if (true == value.Equals(k_strModeSDE))
                {
                    tabControlConnections.SelectedIndex = 1;
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string ServerName
        {
            get
            {
                string strName = comboServerName.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                // comboServerName is a drop-down list, so assigning text that matches an item
                // changes the selection and can run its change handler. Any assignment clears the
                // login flag.
                comboServerName.Text = value;
                _bLoginSuccess = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string InstanceName
        {
            get
            {
                string strName = txtInstanceName.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                // Changing the instance invalidates an earlier login.
                txtInstanceName.Text = value;
                _bLoginSuccess = false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string DataStoreName
        {
            get
            {
                string strName = txtDataStore.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                txtDataStore.Text = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string VersionName
        {
            get
            {
                // Reads the combo's displayed text, so an empty or disabled version list gives an
                // empty string.
                string strName = cbVersion.Text.Trim();
                GC.KeepAlive(this);
                return strName;
            }
            set
            {
                cbVersion.Text = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string UserName
        {
            get
            {
                return this._strUserName;
            }
            set
            {
                // Only a real change clears the login flag, so assigning the same name again keeps
                // an earlier login.
                if (this._strUserName != value)
                {
                    this._strUserName = value;
                    this._bLoginSuccess = false;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string Password
        {
            get
            {
                return this._strPassword;
            }
            set
            {
                // Like UserName, an unchanged value leaves the login flag alone.
                if (this._strPassword != value)
                {
                    this._strPassword = value;
                    this._bLoginSuccess = false;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool RememberPassword
        {
            get
            {
                return this._bRememberPassword;
            }
            set
            {
                this._bRememberPassword = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool WindowsAuthentication
        {
            get
            {
                return this._bWindowsAuthentication;
            }
            set
            {
                this._bWindowsAuthentication = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool ConnectionParametersValid
        {
            get
            {
                // For example, with SQL Server selected, instance and version filled, the data
                // store empty and Windows authentication off, this returns false.
                switch (this.tabControlConnections.SelectedIndex)
                {
                    case 0 :
                        {
                            // The folder tab is valid only when the entered path is an existing
                            // directory.
                            if (false == Directory.Exists(this.FileLocation))
                                return false;
                        }
                        break;
                    case 1 :
                        {
                            // An empty server name skips every check below and counts as valid.
                            if (false == string.IsNullOrEmpty(this.ServerName))
                            {
                                // Oracle is accepted without a data store, instance, version or
                                // user name.
                                if (this.ServerName == "Oracle")
                                {
                                    break;
                                }
                                // The other servers need a data store, an instance and a version,
                                // plus a user name unless Windows authentication is on.
                                if (string.IsNullOrEmpty(this.DataStoreName)
                                    || string.IsNullOrEmpty(this.InstanceName) 
                                    || string.IsNullOrEmpty(this.VersionName)
                                    || ((false == this.WindowsAuthentication) && string.IsNullOrEmpty(this.UserName)))
                                {
                                    return false;
                                }
                            }
                        }
                        break;
                    default  :
                        break;
                }

                GC.KeepAlive(this);
                return true;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected void EnableControls()
        {
            bool b1,b2;

            // The login button needs a connection name and an instance, and for servers other than
            // Oracle also a server name and a data store.
            if ("Oracle" == this.ServerName)
                b1 = ((false == string.IsNullOrEmpty(this.ConnectionName)) && (false == string.IsNullOrEmpty(this.InstanceName)));
            else
                b1 = ((false == string.IsNullOrEmpty(this.ConnectionName)) && (false == string.IsNullOrEmpty(this.ServerName)) &&
                                        (false == string.IsNullOrEmpty(this.DataStoreName)) &&
                                         (false == string.IsNullOrEmpty(this.InstanceName)));

            this.btnArcSDELogin.Enabled = b1;

            switch (this.tabControlConnections.SelectedIndex)
            {
                case 0 :
                    {
                        // Checked on every edit, so the connect button follows whether the typed
                        // path currently exists on disk.
                        bool exists = Directory.Exists(this.FileLocation);

                        b2 = ((false == string.IsNullOrEmpty(this.ConnectionName)) && exists);
                        this.buttonConnect.Enabled = b2;
                    }
                    break;
                case 1 :
                    {
                        // On the server tab, valid parameters alone are not enough; a successful
                        // login is also required.
                        b2 = ((false == string.IsNullOrEmpty(this.ConnectionName))
                            && this.ConnectionParametersValid
                            && this._bLoginSuccess);

                        this.buttonConnect.Enabled = b2;
                    }
                    break;
                default  :
                    break;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnLogin_Click(object sender, System.EventArgs e)
        {
            // The current version is captured before the list is cleared below, so it can be
            // selected again after repopulating.
            string strName = cbVersion.Text;
            Hashtable ht = new Hashtable();

            // These keys match the stored property names that SetPlugin reads back.
            ht["SDE Server"] = this.ServerName;
            ht["SDE Instance"] = this.InstanceName;
            ht["SDE Datastore"] = this.DataStoreName;

            // The validator receives the provider name and the property keys for user and
            // password, and it keeps the connection it opens so that versions can be read from it
            // afterward.
            FdoValidateArcSDECredentials validateArcSDECredentials = new FdoValidateArcSDECredentials(_plugin.ProviderName, "Username", "Password", ht);

            // Only index 2 ("SQL Server") asks the login form to show all server names.
            bool bShowAllServerNames = (2 == this.comboServerName.SelectedIndex);
            ArcSDEConnectionLoginForm loginForm = new ArcSDEConnectionLoginForm(
                this.ConnectionName,
                this.UserName,
                this.Password,
                this.RememberPassword,
                this.WindowsAuthentication,
                true,
                bShowAllServerNames);

            // The login form raises ValidateCredentials, and the validator handles that event.
            loginForm.ValidateCredentials += new ArcSDEConnectionLoginForm.ValidateCredentialsEventHandler(validateArcSDECredentials.FdoValidateArcSDECredentialsEventHandler);

            // Disable and Restore bracket the modal dialog, so Restore runs after either result.
            PaletteSetAutoRollUpHelper.Disable();
            if (DialogResult.OK == loginForm.ShowDialog(this))
            {
                //
                // Save any changes from the login form.
                //
                this.UserName = loginForm.UserName;
                this.Password = loginForm.Password;
                this.RememberPassword = loginForm.RememberPassword;
                this.WindowsAuthentication = loginForm.WindowsAuthentication;

                // Set after the credential setters, which would otherwise clear it again.
                this._bLoginSuccess = true;
            }
            PaletteSetAutoRollUpHelper.Restore();

            if (null != loginForm)
            {
                loginForm.Dispose();
            }

            // This flag can also still be true from an earlier login when the dialog is cancelled,
            // so the version refresh below runs in that case too.
            if (true == this._bLoginSuccess)
            {
                // With no connection from the validator, the method leaves the version list as it
                // is.
                IConnection connection = validateArcSDECredentials.Connection;

                if (null == connection)
                {
                    GC.KeepAlive(this);
                    return;
                }

                IConnectionPropertyDictionary dict = connection.ConnectionInfo.ConnectionProperties;

          
                this.cbVersion.Items.Clear();

                //Populate versions
                string[] strVals = dict.EnumeratePropertyValues("Version");

                for (int i = 0; i < strVals.Length; i++)
                {
                    string strVal = (string)strVals[i];

                    this.cbVersion.Items.Add(strVal);
                }

                // Selects the version chosen before the login again; with none chosen, the first
                // listed version is picked.
                if (strName.Length > 0)
                {
                    this.cbVersion.SelectedItem = strName;
                }
                else if (this.cbVersion.Items.Count > 0)
                {
                    this.cbVersion.SelectedIndex = 0;
                }

                // An empty result leaves the version combo disabled.
                this.cbVersion.Enabled = this.cbVersion.Items.Count > 0;

                EnableControls();

                // Moves focus to the control after the login button in tab order.
                Control control = GetNextControl(this.btnArcSDELogin, true);

                if (null != control)
                {
                    control.Focus();
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnFGDb_Click(object sender, System.EventArgs e)
        {
            // The dialog opens at the currently typed path.
            this.folderBrowserDialog1.SelectedPath = this.txtFileName.Text;
         
            if (DialogResult.OK == folderBrowserDialog1.ShowDialog())
            {
                // Assigning the text raises txtFileName_TextChanged, and that updates the connect
                // button.
                this.txtFileName.Text = this.folderBrowserDialog1.SelectedPath;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void buttonConnect_Click(object sender, System.EventArgs e)
        {
            WaitCursor waitCursor = null;

            IDataConnectPlugin plugin = this._plugin;

            if (null != plugin)
            {
                // An already open connection is not connected again.
                if (ConnectionState.ConnectionState_Open != plugin.ConnectionState)
                {
                    ConnectionState state;

                    // The using block disposes the wait cursor once Connect returns or throws.
                    using(waitCursor = new WaitCursor())
                    {
                        state = this._plugin.Connect();
                   }

                    if(ConnectionState.ConnectionState_Open == state)
                    {
                        // The data-connect UI is told which connection name is now open.
                        this._plugin.DataConnectUI.ConnectedToFeatureSource(this.ConnectionName);
                    }
                    else
                    {
                        // A failed connection pushes a localized error and then shows the error
                        // stack dialog.
                        DataConnectUtils.PushError(ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
                        DataConnectUtils.ShowMapErrorStackDialog(ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Controls_TextChanged(object sender, System.EventArgs e)
        {
            // Wired to the text boxes for the connection name, instance and data store, so each
            // keystroke re-evaluates the buttons.
            EnableControls();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void comboServerName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A new server type discards the instance, data store and all credentials.
            this.DataStoreName = "";
            this.InstanceName = "";
            this.UserName = "";
            this.Password = "";
            this.RememberPassword = false;
            
            // Writes the combo's own text back through the setter, which also clears the login
            // flag.
            this.ServerName = comboServerName.Text;

            this._bLoginSuccess = false;

            // The data store field is hidden for index 0 (Oracle) and shown for the others,
            // matching the rules that skip the data store for Oracle.
            if (this.comboServerName.SelectedIndex != 0)
            {
                this.txtDataStore.Visible = true;
                this.lblDataStore.Visible = true;
            }
            else
            {
                this.txtDataStore.Visible = false;
                this.lblDataStore.Visible = false;
            }

            EnableControls();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtFileName_TextChanged(object sender, System.EventArgs e)
        {
            EnableControls();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void tabControlConnections_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Switching tabs changes which rule enables the connect button.
            EnableControls();
        }
    }
    /// <summary>
    /// One connection property, read in SetPlugin through CurrentValue.
    /// </summary>
    public class MgFdoProperty
    {
        public string Name;
        public string NameLocalized;
        public bool Required;
        public bool Protected;
        public string Value;
        public string ValueDefault;
        /// <summary>
        /// When set, this is the list of allowed values, and it steers the choice made in
        /// CurrentValue.
        /// </summary>
        public System.Collections.IList ValueEnums;
        public MgFdoProperty(string name)
        {
            Name = name;
            NameLocalized = string.Empty;
            Required = false;
            Protected = false;
            Value = null;
            ValueDefault = null;
            ValueEnums = null;
        }

        /// <summary>
        /// Example: with ValueEnums {"A","B"}, an empty Value and ValueDefault "B", the result is
        /// "B"; with ValueDefault "C" it is "A", because "C" is not in the list.
        /// </summary>
        public string CurrentValue
        {
            get
            {
                System.Collections.IList values = ValueEnums;

                // An empty list of allowed values means there is no value at all, even if Value is
                // set.
                if ((null != values) && (0 == values.Count))
                {
                    return null;
                }

                values = ValueEnums;

                // A single allowed value wins over Value and ValueDefault.
                if ((null != values) && (1 == values.Count))
                {
                    return ValueEnums[0].ToString();
                }

                values = ValueEnums;

                if ((null != values) && (1 < values.Count))
                {
                    // With several allowed values, a non-empty Value is returned without being
                    // checked against the list.
                    if (false == string.IsNullOrEmpty(Value))
                    {
                        return Value;
                    }

                    string dflt = ValueDefault;
                    // The default is used only when it appears in the list; otherwise the first
                    // entry is returned.
                    if ((null != dflt) && ValueEnums.Contains(dflt))
                    {
                        return ValueDefault;
                    }

                    return ValueEnums[0].ToString();
                }

                // With no list, Value is returned when it is non-empty, and ValueDefault
                // otherwise, which may be null.
                if (false == string.IsNullOrEmpty(Value))
                {
                    return Value;
                }

                return ValueDefault;
            }
        }
    }
}
