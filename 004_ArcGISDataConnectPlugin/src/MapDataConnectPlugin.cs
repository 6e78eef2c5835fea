/*
 * Provides a WinForms user control that a DataConnect host embeds to collect FDO connection
 * parameters, either a file or folder path on the first tab or server login details on the second.
 * The constructor loads localized strings, builds the controls and resets them through
 * SetConnectionParametersToDefaults, which also asks the FDO connection manager for the provider's
 * property names and disables the control if that throws. The host must call Attach before
 * Initialize. ConnectionParametersValid and ConnectionParameterNames both read the currently
 * selected tab, and reading the names rebuilds the shared _parametersDict that
 * GetConnectionParameter looks up. Path edits, tab changes and the login button raise
 * ParameterValueChangedEvent, and a successful login also fills the version list from a trial
 * connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.Plugins;
using OSGeo.FDO;
using OSGeo.FDO.Connections;
using OSGeo.FDO.ClientServices;
using System.Resources;
using System.Reflection;

namespace ArcGISDataConnectPlugin
{
    /// <summary>
    /// DataConnect plugin for the ArcGIS 3.7 providers.  
    /// </summary>
    [DataConnectPlugin(ARCGIS_3_7_PROVIDER_NAME)]
    public class MapDataConnectPlugin : System.Windows.Forms.UserControl, IDataConnectConnectionPlugin
    {
        /// <summary>
        /// Provider name used by the class attribute, as the initial _providerName, and for the
        /// trial connection in btnLogin_Click whatever Initialize later set.
        /// </summary>
        private const string ARCGIS_3_7_PROVIDER_NAME = "OSGeo.ArcGIS.3.7";
        /// <summary>
        /// Parameter names the plugin reports and uses as keys in _parametersDict; FileLocation
        /// belongs to the first tab, while the SDE, Username, Password and Version names belong to
        /// the second.
        /// </summary>
        private const string CONNECTIONPROPERTY_FILE_LOCATION = "FileLocation";
        private const string CONNECTIONPROPERTY_SDE_SERVER = "SDE Server";
        private const string CONNECTIONPROPERTY_SDE_INSTANCE = "SDE Instance";
        private const string CONNECTIONPROPERTY_SDE_DATASTORE = "SDE Datastore";
        private const string CONNECTIONPROPERTY_USERNAME = "Username";
        private const string CONNECTIONPROPERTY_PASSWORD = "Password";
        private const string CONNECTIONPROPERTY_DEFAULT_SDE_VERSION = "sde.DEFAULT";
        /// <summary>
        /// Sent only as the changed-parameter name for tab index 1 and after a successful login;
        /// this class never stores it as a dictionary key itself.
        /// </summary>
        private const string CONNECTIONPROPERTY_SQL_SERVER = "SQL Server";
        private const string CONNECTIONPROPERTY_SQL_DATASTORE = "SQL Datastore";
        private const string CONNECTIONPROPERTY_DEFAULT_SQL_VERSION = "dbo.DEFAULT";
        private const string CONNECTIONPROPERTY_VERSION = "Version";

        /// <summary>
        /// Filled by SetConnectionParametersToDefaults with the property names the FDO connection
        /// for _providerName exposes.
        /// </summary>
        protected string[] _propNames;

        protected string _propFileName;

        // ResourceManager used for obtaining localized strings
        private ResourceManager _localResources;

        // Set to true if no license found during initialization
        private bool _HasNoLicense;

        // Private data members
        protected IDataConnectPluginHost _host;
        /// <summary>
        /// Provider the FDO connection manager is asked for in SetConnectionParametersToDefaults;
        /// set in the constructor and replaced by Initialize.
        /// </summary>
        protected string _providerName;

        protected bool _bPropertyValueChangedEventEnabled = true;
        /// <summary>
        /// Name-to-value map behind GetConnectionParameter and SetConnectionParameter;
        /// ConnectionParameterNames clears and refills it from the UI on every read, discarding
        /// values the host set.
        /// </summary>
        protected Dictionary<string, string> _parametersDict = new Dictionary<string, string>();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnFGDb;
        private System.Windows.Forms.Label lblPersonalGDB;
        private System.Windows.Forms.Label lblArcSDEServerName;
        private System.Windows.Forms.TextBox txtServerName;
        private System.Windows.Forms.Label lblInstanceName;
        private System.Windows.Forms.TextBox txtInstanceName;
        private System.Windows.Forms.Button btnArcSDELogin;
        private System.Windows.Forms.Button btnPGDb;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtLoginName;
        private System.Windows.Forms.Label lblLoginName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtDataStore;
        private System.Windows.Forms.Label lblDataStore;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.ComboBox cbVersion;
        private System.Windows.Forms.TabControl tabControlConnections;
        private System.Windows.Forms.TabPage tabPersonalGDB;
        private System.Windows.Forms.TabPage tabArcSDEGDB;

        /// <summary>
        /// Order matters here: _localResources must exist before the title and description strings
        /// are read, and InitializeComponent must run before SetConnectionParametersToDefaults
        /// touches the text boxes and combo box.
        /// </summary>
        public MapDataConnectPlugin()
        {
            if (_HasNoLicense == true)
            {
                // Disable control so that user cannot select it from Add Link dialog
                Enabled = false;
                return;
            }
            // Get the name of the file (i.e HDataConnectPlugin.MapDataConnectPlugin.resources)
            // that contains localized strings for our plugin and use that to create a
            // ResourceManager.
            string resourceFileName = Assembly.GetExecutingAssembly().GetName().Name + ".MapDataConnectPlugin";
            // The base name joins the assembly name with the class name, so the embedded
            // .resources file must carry that name or the first GetString call throws
            // MissingManifestResourceException.
            _localResources = new ResourceManager(resourceFileName, Assembly.GetExecutingAssembly());

            InitializeComponent();

            // A key missing from the resources yields null here rather than an exception.
            Title = _localResources.GetString("IDS_PLUGIN_TITLE");
            Description = _localResources.GetString("IDS_PLUGIN_DESCRIPTION");
            Company = "Example Software, Inc.";
            Version = "1.0.0";
            // Provider defaults to OSGeo.ArcGIS
            _providerName = ARCGIS_3_7_PROVIDER_NAME;

            _propFileName = "FileName";

            // Customize the UI for the selected provider.
            SetConnectionParametersToDefaults();
        }

        #region IPlugin Members

        public string Company
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// This gets or sets the dependencies that this plugin has, specified
        /// as an array of types.
        /// </summary>
        public Type[] Dependencies
        {
            get;
            set;
        }
        #endregion

        #region IDataConnectPlugin Members

        private bool PropertyValueChangedEventEnabled
        {
            get { return _bPropertyValueChangedEventEnabled; }
            set { _bPropertyValueChangedEventEnabled = value; }
        }

        /// <summary>
        /// Initialize needs the host stored here; calling it before Attach, or after Detach clears
        /// the reference, throws InvalidOperationException.
        /// </summary>
        public void Attach(IDataConnectPluginHost host)
        {
            _host = host;
        }

        public void Detach()
        {
            _host = null;
        }

        public UserControl ClientControl
        {
            get { return this; }
        }

        public IDataConnectPluginHost Host
        {
            get { return _host; }
        }

        public string ProviderName
        {
            get { return _providerName; }
        }

        // Properties that must be exposed from IDataConnectConnectionPlugin interface
        public string[] ConnectionParameterNames
        {
            // Returns null when nothing usable is selected: on the first tab if the path is
            // neither an existing file nor an existing folder, and for any tab index other than 0
            // or 1.
            get
            {
                string[] propertiesGotten = null;

                // Clearing first means the dictionary holds only the names this call returns, so
                // GetConnectionParameter for a name from the other tab throws
                // KeyNotFoundException.
                _parametersDict.Clear();

                switch (tabControlConnections.SelectedIndex)
                {
                    case 0:
                        // A folder path is accepted as well as a file, matching the folder browser
                        // and file dialog buttons that both fill txtFileName.
                        if ((System.IO.File.Exists(txtFileName.Text) == true) || (System.IO.Directory.Exists(txtFileName.Text)))
                        {
                            propertiesGotten = new string[1];
                            propertiesGotten[0] = CONNECTIONPROPERTY_FILE_LOCATION;

                            _parametersDict[CONNECTIONPROPERTY_FILE_LOCATION] = txtFileName.Text;
                        }
                        break;
                    case 1:
                        // Every SDE field is reported, even empty ones; with only server and
                        // instance typed, the host still gets six names, four of them mapped to
                        // empty strings.
                        propertiesGotten = new string[6];
                        propertiesGotten[0] = CONNECTIONPROPERTY_SDE_SERVER;
                        _parametersDict[CONNECTIONPROPERTY_SDE_SERVER] = txtServerName.Text;

                        propertiesGotten[1] = CONNECTIONPROPERTY_SDE_INSTANCE;
                        _parametersDict[CONNECTIONPROPERTY_SDE_INSTANCE] = txtInstanceName.Text;

                        propertiesGotten[2] = CONNECTIONPROPERTY_SDE_DATASTORE;
                        _parametersDict[CONNECTIONPROPERTY_SDE_DATASTORE] = txtDataStore.Text;

                        propertiesGotten[3] = CONNECTIONPROPERTY_USERNAME;
                        _parametersDict[CONNECTIONPROPERTY_USERNAME] = txtLoginName.Text;

                        propertiesGotten[4] = CONNECTIONPROPERTY_PASSWORD;
                        _parametersDict[CONNECTIONPROPERTY_PASSWORD] = txtPassword.Text;

                        propertiesGotten[5] = CONNECTIONPROPERTY_VERSION;
                        _parametersDict[CONNECTIONPROPERTY_VERSION] = cbVersion.Text;
                        break;
                }

                return propertiesGotten;
            }
        }
        
        // If the plugin returns false the Add Link dialog will gray out the 
        // OK button and take whatever steps necessary to make sure the user can't
        // add a link
        public bool ConnectionParametersValid
        {
            // The first tab repeats the existence check from ConnectionParameterNames. The second
            // needs server, instance, version and login name, while data store and password may be
            // empty. Because cbVersion starts empty and disabled, the second tab only becomes
            // valid after btnLogin_Click has filled and selected a version.
            get
            {
                switch (tabControlConnections.SelectedIndex)
                {
                    case 0:
                        if ((System.IO.File.Exists(txtFileName.Text) == false) && (System.IO.Directory.Exists(txtFileName.Text) == false))
                        {
                            return false;
                        }
                        break;
                    case 1:
                        if ((txtServerName.Text == "") ||
                            (txtInstanceName.Text == "") ||
                            (cbVersion.Text == "") ||
                            (txtLoginName.Text == ""))
                        {
                            return false;
                        }
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Looks the name up in the map rebuilt by the last read of ConnectionParameterNames or
        /// written by SetConnectionParameter; an unknown name throws KeyNotFoundException.
        /// </summary>
        public string GetConnectionParameter(string name)
        {
            return _parametersDict[name];
        }

        /// <summary>
        /// Requires Attach to have run first. A null or empty provider name throws
        /// ArgumentException and keeps the previous provider. A valid name resets every field and
        /// re-reads the property names for that provider.
        /// </summary>
        public void Initialize(string providerName)
        {
            if (_host == null)
            {
                throw new InvalidOperationException(_localResources.GetString("IDS_INVALID_HOST"));
            }
            else
            {
                if (String.IsNullOrEmpty(providerName) == true)
                   throw new ArgumentException(_localResources.GetString("IDS_INVALID_PROVIDER_NAME"));
                _providerName = providerName;

                // Customize the UI for the selected provider.
                SetConnectionParametersToDefaults();
            }
        }

        public event ParameterValueChangedEventHandler ParameterValueChangedEvent;

        /// <summary>
        /// Only the dictionary changes, not the text boxes, so the next read of
        /// ConnectionParameterNames overwrites the value with what the UI shows.
        /// </summary>
        public void SetConnectionParameter(string name, string value)
        {
            _parametersDict[name] = value;
        }

        /// <summary>
        /// Empties every field and the version list and disables the combo box. It then creates an
        /// FDO connection for _providerName only to read its property names into _propNames. Any
        /// exception from that lookup marks the plugin as unlicensed and disables the whole
        /// control.
        /// </summary>
        public void SetConnectionParametersToDefaults()
        {
            txtFileName.Text = "";
            txtServerName.Text = "";
            txtInstanceName.Text = "";
            txtDataStore.Text = "";
            txtLoginName.Text = "";
            txtPassword.Text = "";
            txtServerName.Text = "";
            // Clearing also removes the design-time item InitializeComponent loaded, so the
            // version list stays empty until a successful login.
            cbVersion.Items.Clear();
            cbVersion.Enabled = false;

            try
            {
                PropertyValueChangedEventEnabled = false;  // disable PropertyValueChangedEvent callback

                if (!string.IsNullOrEmpty(_providerName))
                {
                    IConnectionManager connectionManager
                        = FeatureAccessManager.GetConnectionManager();
                    IConnection connection = connectionManager.CreateConnection(_providerName);
                    if (connection == null)
                    {
                        // A null connection stops here before _propNames is assigned, so
                        // _propNames keeps its earlier value.
                        MessageBox.Show("Null!");
                        return;
                    }
                    IConnectionPropertyDictionary properties
                        = connection.ConnectionInfo.ConnectionProperties;
                    _propNames = properties.PropertyNames;
                }

                PropertyValueChangedEventEnabled = true;  // re-enable PropertyValueChangedEvent callback
            }
            catch (Exception)
            {
                // Disable the DataConnect plugin if the license was not found 
                _HasNoLicense = true;
                // Disabling the control takes the plugin out of use; _HasNoLicense records the
                // same state.
                Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// The folder browser starts at the current path and replaces it only on OK; the new text
        /// then raises the FileLocation change through txtFileName_TextChanged.
        /// </summary>
        private void btnFGDb_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.SelectedPath = txtFileName.Text;
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFileName.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Same flow as btnFGDb_Click, but this picks a single file, with the .mdb filter listed
        /// first.
        /// </summary>
        private void btnPGDb_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = txtFileName.Text;
            openFileDialog1.Filter = "mdb files (*.mdb)|*.mdb|All files (*.*)|*.*";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFileName.Text = openFileDialog1.FileName;
            }
        }

        #region Event Handlers
        // Informs the hosting UI that some of our parameters have changed.
        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            // Fires on every keystroke in the path box, so partial paths are reported too;
            // ConnectionParametersValid decides whether the path exists.
            if (ParameterValueChangedEvent != null)
                ParameterValueChangedEvent(this,
                new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_FILE_LOCATION));
        }

        private void tabControlConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            Size ClientSize = this.tabControlConnections.Size;
            this.tabControlConnections.Size = ClientSize;

            if (ParameterValueChangedEvent == null)
                return;
            // The name sent depends only on the tab index: 0 sends FileLocation, 1 sends SQL
            // Server and 2 sends SDE Server. Nothing is raised when no handler is subscribed.
            switch (tabControlConnections.SelectedIndex)
            {
                case 0:
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_FILE_LOCATION));
                    break;
                case 1:
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SQL_SERVER));
                    break;
                case 2:
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SDE_SERVER));
                    break;
            }

        }

        /// <summary>
        /// Builds a provider connection string from the second tab, opens a trial connection to
        /// check the login, and fills cbVersion with the Version values the provider lists. Each
        /// missing required field stops with a localized message box, and any exception, including
        /// one from the provider, is shown in a plain error box.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            string server = txtServerName.Text;
            string instance = txtInstanceName.Text;
            string datastore = txtDataStore.Text;
            string user = txtLoginName.Text;
            string pass = txtPassword.Text;
            string version = cbVersion.Text;

            try
            {
                if (server.Length == 0)
                {
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SDE_SERVER));
                    MessageBox.Show(this, _localResources.GetString("IDS_INVALID_SERVER_NAME"),
                        _localResources.GetString("IDS_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                // Example: server S, instance I, an empty data store, user U, password P and
                // version V give "SDE Server=S;SDE Instance=I;Username=U;Password=P;Version=V;".
                // Only the version segment ends in a semicolon.
                string connection = CONNECTIONPROPERTY_SDE_SERVER + "=" + server;
                if (instance.Length > 0)
                    connection += ";" + CONNECTIONPROPERTY_SDE_INSTANCE + "=" + instance;
                else
                {
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SDE_SERVER));

                    MessageBox.Show(this, _localResources.GetString("IDS_INVALID_INSTANCE"),
                        _localResources.GetString("IDS_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                // Data store and version are optional and left out of the string when empty, while
                // server, instance, user and password are required.
                if (datastore.Length > 0)
                    connection += ";" + CONNECTIONPROPERTY_SDE_DATASTORE + "=" + datastore;

                if (user.Length > 0)
                    connection += ";" + CONNECTIONPROPERTY_USERNAME + "=" + user;
                else
                {
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SDE_SERVER));

                    MessageBox.Show(this, _localResources.GetString("IDS_INVALID_USER_NAME"),
                        _localResources.GetString("IDS_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                if (pass.Length > 0)
                    connection += ";" + CONNECTIONPROPERTY_PASSWORD + "=" + pass;
                else
                {
                    ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SDE_SERVER));
                    MessageBox.Show(this, _localResources.GetString("IDS_INVALID_PASSWORD"),
                        _localResources.GetString("IDS_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                if (version.Length > 0)
                    connection += ";" + CONNECTIONPROPERTY_VERSION + "=" + version + ";";

                IConnectionManager manager = FeatureAccessManager.GetConnectionManager();
                // The trial always uses the constant provider name, not _providerName, so a
                // different name passed to Initialize does not change what is tried here.
                IConnection connection2 = manager.CreateConnection(ARCGIS_3_7_PROVIDER_NAME);
                connection2.ConnectionString = connection;
                ConnectionState state = connection2.Open();

                // A closed state after Open counts as rejected parameters, and the version list is
                // left untouched.
                if (state == ConnectionState.ConnectionState_Closed)
                {
                    MessageBox.Show(this, _localResources.GetString("IDS_INVALID_CONNECTION_PARAMETERS"),
                        _localResources.GetString("IDS_ERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }

                // Fill the version combobox.
                IConnectionInfo connectionInfo = connection2.ConnectionInfo;
                IConnectionPropertyDictionary properties
                    = connectionInfo.ConnectionProperties;

                // Items are appended to whatever cbVersion already holds; only
                // SetConnectionParametersToDefaults empties it.
                string[] versions = properties.EnumeratePropertyValues(CONNECTIONPROPERTY_VERSION);
                foreach (string s in versions)
                    cbVersion.Items.Add(s);

                // A version already in the box is reselected by value. With none, the first entry
                // is chosen, and an empty list makes setting index 0 throw, which the catch below
                // reports.
                if (version.Length > 0)
                    cbVersion.SelectedItem = version;
                else
                    cbVersion.SelectedIndex = 0;

                // Only enable the version combo if we've found at least one item to populate it with.
                cbVersion.Enabled = ((cbVersion.Items.Count > 0) ? true : false);

                // The trial connection is needed only for the version list, so it is closed once
                // the list is filled.
                connection2.Close();

                this.Update();

                // Signals the host after the version list changes, which can turn
                // ConnectionParametersValid true for the second tab.
                ParameterValueChangedEvent(this,
                    new ParameterValueChangedEventArgs(CONNECTIONPROPERTY_SQL_SERVER));
            }
            catch (Exception exp)
            {
                MessageBox.Show(this, exp.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);

            }

        }
        #endregion

        /// <summary>
        /// Disposes the designer's components container only on explicit disposal, then lets the
        /// base control release its own resources.
        /// </summary>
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
        /// Creates the two tabs: the first holds the path box and its two browse buttons, and the
        /// second holds the server, instance, data store, login, password and version inputs with
        /// the login button. Layout and text come from the class's resource file, and the change,
        /// click and tab handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapDataConnectPlugin));
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.btnFGDb = new System.Windows.Forms.Button();
            this.lblPersonalGDB = new System.Windows.Forms.Label();
            this.lblArcSDEServerName = new System.Windows.Forms.Label();
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.lblInstanceName = new System.Windows.Forms.Label();
            this.txtInstanceName = new System.Windows.Forms.TextBox();
            this.btnArcSDELogin = new System.Windows.Forms.Button();
            this.btnPGDb = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtLoginName = new System.Windows.Forms.TextBox();
            this.lblLoginName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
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
            // txtServerName
            // 
            resources.ApplyResources(this.txtServerName, "txtServerName");
            this.txtServerName.MinimumSize = new System.Drawing.Size(282, 20);
            this.txtServerName.Name = "txtServerName";
            // 
            // lblInstanceName
            // 
            resources.ApplyResources(this.lblInstanceName, "lblInstanceName");
            this.lblInstanceName.Name = "lblInstanceName";
            // 
            // txtInstanceName
            // 
            resources.ApplyResources(this.txtInstanceName, "txtInstanceName");
            this.txtInstanceName.MinimumSize = new System.Drawing.Size(282, 20);
            this.txtInstanceName.Name = "txtInstanceName";
            // 
            // btnArcSDELogin
            // 
            resources.ApplyResources(this.btnArcSDELogin, "btnArcSDELogin");
            this.btnArcSDELogin.Name = "btnArcSDELogin";
            this.btnArcSDELogin.UseVisualStyleBackColor = true;
            this.btnArcSDELogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnPGDb
            // 
            resources.ApplyResources(this.btnPGDb, "btnPGDb");
            this.btnPGDb.Name = "btnPGDb";
            this.btnPGDb.UseVisualStyleBackColor = true;
            this.btnPGDb.Click += new System.EventHandler(this.btnPGDb_Click);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.MinimumSize = new System.Drawing.Size(282, 20);
            this.txtPassword.Name = "txtPassword";
            // 
            // txtLoginName
            // 
            resources.ApplyResources(this.txtLoginName, "txtLoginName");
            this.txtLoginName.MinimumSize = new System.Drawing.Size(282, 20);
            this.txtLoginName.Name = "txtLoginName";
            // 
            // lblLoginName
            // 
            resources.ApplyResources(this.lblLoginName, "lblLoginName");
            this.lblLoginName.Name = "lblLoginName";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // txtDataStore
            // 
            resources.ApplyResources(this.txtDataStore, "txtDataStore");
            this.txtDataStore.MinimumSize = new System.Drawing.Size(282, 20);
            this.txtDataStore.Name = "txtDataStore";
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
            this.cbVersion.MinimumSize = new System.Drawing.Size(282, 0);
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
            this.tabPersonalGDB.Controls.Add(this.btnPGDb);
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
            this.tabArcSDEGDB.Controls.Add(this.txtServerName);
            this.tabArcSDEGDB.Controls.Add(this.txtInstanceName);
            this.tabArcSDEGDB.Controls.Add(this.txtDataStore);
            this.tabArcSDEGDB.Controls.Add(this.btnArcSDELogin);
            this.tabArcSDEGDB.Controls.Add(this.txtPassword);
            this.tabArcSDEGDB.Controls.Add(this.txtLoginName);
            this.tabArcSDEGDB.Controls.Add(this.lblArcSDEServerName);
            this.tabArcSDEGDB.Controls.Add(this.lblInstanceName);
            this.tabArcSDEGDB.Controls.Add(this.lblVersion);
            this.tabArcSDEGDB.Controls.Add(this.lblDataStore);
            this.tabArcSDEGDB.Controls.Add(this.lblPassword);
            this.tabArcSDEGDB.Controls.Add(this.lblLoginName);
            resources.ApplyResources(this.tabArcSDEGDB, "tabArcSDEGDB");
            this.tabArcSDEGDB.Name = "tabArcSDEGDB";
            this.tabArcSDEGDB.UseVisualStyleBackColor = true;
            // 
            // MapDataConnectPlugin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlConnections);
            this.MinimumSize = new System.Drawing.Size(315, 325);
            this.Name = "MapDataConnectPlugin";
            this.tabControlConnections.ResumeLayout(false);
            this.tabPersonalGDB.ResumeLayout(false);
            this.tabPersonalGDB.PerformLayout();
            this.tabArcSDEGDB.ResumeLayout(false);
            this.tabArcSDEGDB.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
