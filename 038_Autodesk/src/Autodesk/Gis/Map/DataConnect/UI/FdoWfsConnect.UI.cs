/*
 * Gathers server, instance, connection name, credentials, datastore and version for a two-stage
 * ArcSDE connection, and unlocks each step only once the earlier ones are filled in. SetPlugin
 * fills the fields from the plugin's stored connection properties, or from defaults for a new
 * connection, and then recomputes which controls are enabled. Text edits mark the datastore list
 * and versions as stale. The login dialog validates credentials and sets the login flag. Leaving
 * the datastore box refreshes the versions, and the connect button asks the plugin to open the
 * connection. The shared _bLoginSuccess flag gates the datastore box, the version box and the
 * connect button. SetPlugin must run before the login button is used, because the login handler
 * reads the plugin's provider name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect;
using Autodesk.Gis.Map.DataConnect.UI;
using OSGeo.FDO.Connections;
using OSGeo.MapGuide;
using Autodesk.Gis.Map.UI;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class ArcSDEConnectionControl : UserControl
    {
        #region "Data Members"

        // Provides reference to the plug-in instance.
        protected IDataConnectPlugin _plugin = null;

        // Helpers
        protected RdbmsVersionsCtrlHelper _rdbmsVersionsCtrlHelper;

        // State of the login and the data store list
        protected bool _bDataStoresNeedUpdating = true;
        /// <summary>
        /// Credentials live in these fields rather than in text boxes; only SetPlugin and the login
        /// dialog assign them.
        /// </summary>
        protected string _strUserName = string.Empty;
        protected string _strPassword = string.Empty;
        protected bool _bRememberPassword = false;
        /// <summary>
        /// Stays false unless the login dialog returns true for it; SetPlugin never assigns it.
        /// </summary>
        protected bool _bWindowsAuthentication;
        /// <summary>
        /// Cleared by SetPlugin and by any real change of user name or password, and set by an
        /// accepted login or a remembered password.
        /// </summary>
        protected bool _bLoginSuccess = false;

        #endregion

        #region Constructor and Win Forms Designer Generated Code

        // Initializes a new instance of the ArcSDEConnectionControl class.
        public ArcSDEConnectionControl()
        {
            // Becomes true only as the last step of the try block, so if any setup step throws,
            // the finally block disposes the half-built control before the exception propagates.
            bool disposing = false;
            try
            {
                InitializeComponent();

                _rdbmsVersionsCtrlHelper = new RdbmsVersionsCtrlHelper(this);
                _rdbmsVersionsCtrlHelper.AddVersionsControl(comboBoxVersion, true);

                // Edits to the connection name, instance and server all mark both the datastore
                // list and the versions as stale.
                textBoxConnectionName.TextChanged += new EventHandler(Controls_TextChanged);
                textBoxInstanceName.TextChanged += new EventHandler(Controls_TextChanged);
                textBoxServerName.TextChanged += new EventHandler(Controls_TextChanged);
                // A datastore edit marks only the versions as stale, not the datastore list.
                comboBoxDataStore.TextChanged += new EventHandler(comboBoxDataStore_TextChanged);
                // Leaving the datastore box is the point at which the versions are reloaded.
                comboBoxDataStore.Validating += new System.ComponentModel.CancelEventHandler(comboBoxDataStore_Validating);
                _rdbmsVersionsCtrlHelper.VersionsControl.TextChanged += new EventHandler(comboBoxVersions_TextChanged);

                disposing = true;
            }
            finally
            {
                if (!disposing)
                    Dispose(true);
            }
        }

        #endregion  // Constructor and Win Forms Designer Generated Code

        public void SetPlugin(IDataConnectPlugin plugin)
        {
            // null is not valid
            if (null == plugin)
            {
                throw new System.ArgumentNullException();
            }

            // THIS must be done before setting the control state
            _plugin = plugin;
            // The login is reset first and is restored below only when a remembered password is
            // found.
            _bLoginSuccess = false;

            // A non-empty feature source name means an existing connection is being edited, so its
            // stored properties are loaded; otherwise defaults are used.
            if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                IDictionary props = plugin.ConnectionProperties;

                //set the name of the connection
                ConnectionName = plugin.FeatureSourceName;

                // set the connection properties
                if (null != props["Server"])
                    ServerName = ((MgFdoProperty)props["Server"]).CurrentValue;
                else
                    ServerName = string.Empty;
                // When the instance property is absent, the instance box keeps its current text,
                // whereas the server box is cleared.
                if (null != props["Instance"])
                    InstanceName = ((MgFdoProperty)props["Instance"]).CurrentValue;

                // get the datastore
                comboBoxDataStore.Items.Clear();
                // The list is cleared just above, so the datastores offered come only from this
                // property's value enumeration.
                if (null != props["Datastore"])
                {
                    MgFdoProperty prop = (MgFdoProperty)props["Datastore"];
                    IList propEnums = prop.ValueEnums;
                    if (null != propEnums)
                    {
                        // Each enumeration entry is cast to string, so a non-string entry would
                        // throw an InvalidCastException.
                        foreach (string propEnum in propEnums)
                        {
                            comboBoxDataStore.Items.Add(propEnum);
                        }
                    }
                    //now set the current value of this feature source
                    DataStoreName = prop.CurrentValue;
                }
                else
                    DataStoreName = string.Empty;

                // Get the version of this specific feature source
                string version = _rdbmsVersionsCtrlHelper.GetFeatureSourceVersion(plugin.FeatureSourceName);
                // A found version is written both to the box text and to the helper's selection;
                // otherwise only the text is cleared.
                if (!string.IsNullOrEmpty(version))
                {
                    VersionName = version;
                    _rdbmsVersionsCtrlHelper.SelectedVersion = version;
                }
                else
                    VersionName = string.Empty;

                // restore the credentials only when the password was remembered
                if (null != props[plugin.PasswordRememberedParameterKey])
                {
                    // These setters clear _bLoginSuccess, which is why the flag is set only after
                    // both of them have run.
                    if (null != props["Username"])
                        UserName = ((MgFdoProperty)props["Username"]).CurrentValue;
                    else
                        UserName = string.Empty;
                    if (null != props["Password"])
                        Password = ((MgFdoProperty)props["Password"]).CurrentValue;
                    else
                        Password = string.Empty;
                    RememberPassword = true;
                    // A remembered password counts as a successful login, which unlocks the
                    // datastore box without showing the dialog.
                    _bLoginSuccess = true;
                }
                else
                {
                    // Without a remembered password the credentials are blanked, so the user has
                    // to log in again.
                    UserName = string.Empty;
                    Password = string.Empty;
                    RememberPassword = false;
                }
            }
            else
            {
                // Assign default values to the various controls

                // initialize the connection name
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);

                // For a new connection the name is generated from the plugin's prefix, and every
                // other field starts out empty.
                ServerName = string.Empty;
                InstanceName = string.Empty;
                //set the selected datastore to blank...
                DataStoreName = string.Empty;

                VersionName = string.Empty;
                UserName = string.Empty;
                Password = string.Empty;
                RememberPassword = false;
            }

            // Allow the helpers to be different from the plugin
            if (_rdbmsVersionsCtrlHelper != null) _rdbmsVersionsCtrlHelper.Plugin = _plugin;
            // Runs last, so the enabled state reflects the values loaded above and the final login
            // flag.
            EnableControls();
        }

        #region PlugIn Data Access Properties

        // Get/set the local connection name.
        public string ConnectionName
        {
            get
            {
                // Trimming means that whitespace-only text counts as empty in EnableControls; for
                // example, "  " becomes "" and keeps login disabled.
                string result = textBoxConnectionName.Text.Trim();
                return (result);
            }
            set
            {
                textBoxConnectionName.Text = value;
            }
        }

        // Get/set the server name.
        public string ServerName
        {
            get
            {
                string result = textBoxServerName.Text.Trim();
                return (result);
            }
            set
            {
                textBoxServerName.Text = value;
            }
        }

        // Get/set the instance name.
        public string InstanceName
        {
            get
            {
                string result = textBoxInstanceName.Text.Trim();
                return (result);
            }
            set
            {
                textBoxInstanceName.Text = value;
            }
        }

        // Get the selected data store name for the connection.
        public string DataStoreName
        {
            get
            {
                string result = comboBoxDataStore.Text.Trim();
                return (result);
            }
            set
            {
                comboBoxDataStore.Text = value;
            }
        }

        // Get the selected version name for the connection.
        public string VersionName
        {
            get
            {
                string result = _rdbmsVersionsCtrlHelper.VersionsControl.Text.Trim();
                return (result);
            }
            set
            {
                _rdbmsVersionsCtrlHelper.VersionsControl.Text = value;
            }
        }

        // Get/set the user name; a change invalidates the login.
        public string UserName
        {
            get
            {
                return (_strUserName);
            }
            set
            {
                // Only a real change clears the login, so assigning the same value again leaves
                // _bLoginSuccess as it was.
                if (_strUserName != value)
                {
                    _strUserName = value;
                    _bLoginSuccess = false;
                }
            }
        }

        // Get/set the password; a change invalidates the login.
        public string Password
        {
            get
            {
                return (_strPassword);
            }
            set
            {
                // As with the user name, reassigning an identical password keeps the current login
                // state.
                if (_strPassword != value)
                {
                    _strPassword = value;
                    _bLoginSuccess = false;
                }
            }
        }

        // Get/set whether or not the password should be remembered.
        public bool RememberPassword
        {
            get
            {
                return (_bRememberPassword);
            }
            set
            {
                // Changing this setting does not affect the login flag.
                _bRememberPassword = value;
            }
        }

        // Get/set whether or not Windows authentication is used.
        public bool WindowsAuthentication
        {
            get
            {
                return (_bWindowsAuthentication);
            }
            set
            {
                _bWindowsAuthentication = value;
            }
        }

        #endregion  // PlugIn Data Access Properties

        // Apply the selected version to the feature source.
        public void SetVersion()
        {
            // Called by the plugin's BeforeConnect, so the chosen version is applied to the
            // feature source just before connecting.
            _rdbmsVersionsCtrlHelper.SetVersionOnFeatureSource();
        }

        #region Protected Form Event Operations

        /// <summary>
        /// Server, instance or name edits invalidate the datastore list and the versions, then
        /// re-evaluate which controls are enabled.
        /// </summary>
        protected void Controls_TextChanged(object sender, EventArgs e)
        {
            _bDataStoresNeedUpdating = true;
            _rdbmsVersionsCtrlHelper.NeedsRefreshing = true;
            EnableControls();
        }

        protected void buttonConnect_Click(object sender, EventArgs e)
        {
            IDataConnectPlugin plugin = _plugin;
            if (null != plugin)
            {
                // No attempt is made when the plugin already reports an open connection.
                if (ConnectionState.ConnectionState_Open != plugin.ConnectionState)
                {
                    ConnectionState state;

                    // The wait cursor is disposed as soon as Connect returns, before any result
                    // handling.
                    using (WaitCursor wait = new WaitCursor())
                    {
                        state = _plugin.Connect();
                    }

                    //check for connection success
                    if (ConnectionState.ConnectionState_Open == state)
                    {
                        // On success the UI is told the trimmed connection name.
                        _plugin.DataConnectUI.ConnectedToFeatureSource(ConnectionName);
                    } 
                    else
                    {
                        // On failure an error is pushed first, and then the error stack dialog
                        // shows it under the palette set's name.
                        DataConnectUtils.PushError(
                            Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
                        DataConnectUtils.ShowMapErrorStackDialog(
                            Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }
            }
        }

        protected void buttonLogin_Click(object sender, EventArgs e)
        {
            // The validator receives only the server and instance; it is told that the credentials
            // use the "Username" and "Password" keys.
            Hashtable credentialParameters = new Hashtable();
            credentialParameters["Server"] = ServerName;
            credentialParameters["Instance"] = InstanceName;

            FdoValidateArcSDECredentials validator = new FdoValidateArcSDECredentials(
                _plugin.ProviderName, "Username", "Password", credentialParameters);

            bool notDirectConnect = !IsDirectConnect();
            ArcSDEConnectionLoginForm loginForm = new ArcSDEConnectionLoginForm(
                ConnectionName, UserName, Password, RememberPassword, WindowsAuthentication, notDirectConnect);
            // The dialog raises this event so that credentials are checked through the provider
            // before the dialog accepts them.
            loginForm.ValidateCredentials += new ArcSDEConnectionLoginForm.ValidateCredentialsEventHandler(
                validator.FdoValidateArcSDECredentialsEventHandler);

            // Auto roll-up is disabled while the modal dialog is open and restored once it closes,
            // whatever the result.
            PaletteSetAutoRollUpHelper.Disable();
            if (loginForm.ShowDialog(this) == DialogResult.OK)
            {
                // The credentials are copied before the flag is set, because these setters clear
                // _bLoginSuccess.
                UserName = loginForm.UserName;
                Password = loginForm.Password;
                RememberPassword = loginForm.RememberPassword;
                WindowsAuthentication = loginForm.WindowsAuthentication;
                _bLoginSuccess = true;
            }
            PaletteSetAutoRollUpHelper.Restore();
            loginForm.Dispose();

            // After a login, this enables the datastore box; after a cancel, it reflects any state
            // left over.
            EnableControls();

            // move on to the next control after a successful login
            if (_bLoginSuccess)
            {
                // Focus moves forward in tab order from the login button, normally to the next
                // input.
                Control next = GetNextControl(buttonLogin, true);
                if (null != next)
                {
                    next.Focus();
                }
            }
        }

        protected void comboBoxDataStore_TextChanged(object sender, EventArgs e)
        {
            _rdbmsVersionsCtrlHelper.NeedsRefreshing = true;
            EnableControls();
        }

        /// <summary>
        /// Validation is never cancelled; versions reload only when the version box is enabled and
        /// a datastore has been entered.
        /// </summary>
        protected void comboBoxDataStore_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Don't permit cancellation
            e.Cancel = false;
            // Refresh the versions once a datastore is chosen
            if (_rdbmsVersionsCtrlHelper.VersionsControl.Enabled && !string.IsNullOrEmpty(comboBoxDataStore.Text))
            {
                _rdbmsVersionsCtrlHelper.RefreshVersions();
            }
        }

        protected void comboBoxVersions_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        #endregion // Protected Form Events

        #region Control State Methods

        // Enable controls based on user selection.
        protected void EnableControls()
        {
            // Controls unlock step by step: with a name and server but no instance, everything is
            // disabled; once an instance is added, login is enabled; after login, the datastore
            // box opens; and once a datastore is entered, the version box and connect button
            // become enabled.
            buttonLogin.Enabled =
                !string.IsNullOrEmpty(ConnectionName) &&
                !string.IsNullOrEmpty(ServerName) &&
                !string.IsNullOrEmpty(InstanceName);

            comboBoxDataStore.Enabled =
                !string.IsNullOrEmpty(ConnectionName) &&
                !string.IsNullOrEmpty(ServerName) &&
                !string.IsNullOrEmpty(InstanceName) &&
                _bLoginSuccess;

            // The version box and the connect button share the same condition, so they are always
            // enabled together.
            _rdbmsVersionsCtrlHelper.VersionsControl.Enabled =
                !string.IsNullOrEmpty(ConnectionName) &&
                !string.IsNullOrEmpty(ServerName) &&
                !string.IsNullOrEmpty(InstanceName) &&
                _bLoginSuccess &&
                !string.IsNullOrEmpty(DataStoreName);

            buttonConnect.Enabled =
                !string.IsNullOrEmpty(ConnectionName) &&
                !string.IsNullOrEmpty(ServerName) &&
                !string.IsNullOrEmpty(InstanceName) &&
                _bLoginSuccess &&
                !string.IsNullOrEmpty(DataStoreName);
        }

        #endregion // Control State Methods

        #region "ProcessCmdKey"

        /// <summary>
        /// Enter triggers connect when it is available, or else login; returning true marks the key
        /// as handled so it goes no further.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handle the enter key when it's pressed
            if (keyData == Keys.Enter)
            {
                // which control has the focus?  The buttonLogin or the buttonConnect
                if (buttonConnect.Enabled)
                {
                    buttonConnect.PerformClick();

                    return (true);
                }
                else if (buttonLogin.Enabled)
                {
                    //The login button has been pressed then return right away
                    buttonLogin.PerformClick();

                    return (true);
                }
            }

            // Any other key, or Enter with both buttons disabled, gets the default handling.
            return (base.ProcessCmdKey(ref msg, keyData));
        }
        #endregion "ProcessCmdKey"

    }

    partial class ArcSDEConnectionControl
    {
        #region "Private Data Members"

        private System.Windows.Forms.Label labelServerName;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxInstanceName;
        private System.Windows.Forms.Label labelInstanceName;
        private System.Windows.Forms.TextBox textBoxServerName;
        private System.Windows.Forms.ComboBox comboBoxDataStore;
        private System.Windows.Forms.Label labelDataStore;
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Button buttonLogin;
        private System.ComponentModel.Container components = null;
        #endregion "Private Data Members"

        #region "Dispose"

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // The base disposal sits in finally, so it runs even if disposing the components
            // throws.
            try
            {
                if (disposing && null != components)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion "Dispose"

        #region "Windows Form Designer generated code"

        #region "InitializeComponent"

        /// <summary>
        /// Text and layout for each control come from the resource file through ApplyResources, and
        /// layout is suspended until every control has been added. Only the click handlers and the
        /// datastore drop-down handler are wired here; the text-change and validation handlers are
        /// attached in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArcSDEConnectionControl));
            this.labelServerName = new System.Windows.Forms.Label();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxInstanceName = new System.Windows.Forms.TextBox();
            this.labelInstanceName = new System.Windows.Forms.Label();
            this.textBoxServerName = new System.Windows.Forms.TextBox();
            this.comboBoxDataStore = new System.Windows.Forms.ComboBox();
            this.labelDataStore = new System.Windows.Forms.Label();
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // 
            // labelServerName
            // 
            resources.ApplyResources(this.labelServerName, "labelServerName");
            this.labelServerName.Name = "labelServerName";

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
            // textBoxInstanceName
            // 
            resources.ApplyResources(this.textBoxInstanceName, "textBoxInstanceName");
            this.textBoxInstanceName.Name = "textBoxInstanceName";

            // 
            // labelInstanceName
            // 
            resources.ApplyResources(this.labelInstanceName, "labelInstanceName");
            this.labelInstanceName.Name = "labelInstanceName";

            // 
            // textBoxServerName
            // 
            resources.ApplyResources(this.textBoxServerName, "textBoxServerName");
            this.textBoxServerName.Name = "textBoxServerName";

            // 
            // comboBoxDataStore
            // 
            resources.ApplyResources(this.comboBoxDataStore, "comboBoxDataStore");
            this.comboBoxDataStore.FormattingEnabled = true;
            this.comboBoxDataStore.Name = "comboBoxDataStore";
            this.comboBoxDataStore.DropDown += new System.EventHandler(this.comboBoxDataStore_DropDown);

            // 
            // labelDataStore
            // 
            resources.ApplyResources(this.labelDataStore, "labelDataStore");
            this.labelDataStore.Name = "labelDataStore";

            // 
            // comboBoxVersion
            // 
            resources.ApplyResources(this.comboBoxVersion, "comboBoxVersion");
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Name = "comboBoxVersion";

            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";

            // 
            // buttonLogin
            // 
            resources.ApplyResources(this.buttonLogin, "buttonLogin");
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);

            // 
            // ArcSDEConnectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.comboBoxVersion);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelDataStore);
            this.Controls.Add(this.comboBoxDataStore);
            this.Controls.Add(this.textBoxServerName);
            this.Controls.Add(this.labelServerName);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Controls.Add(this.textBoxInstanceName);
            this.Controls.Add(this.labelInstanceName);
            this.Name = "ArcSDEConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion "InitializeComponent"

        #endregion "Windows Form Designer generated code"

    }
}
