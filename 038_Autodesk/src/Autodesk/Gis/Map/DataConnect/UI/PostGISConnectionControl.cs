using System;
using Autodesk.Gis.Map.UI;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using OSGeo.FDO.Connections;
using OSGeo.MapGuide;
using Autodesk.AutoCAD.Interop;
using System.Windows.Forms.VisualStyles;
using System.Collections.Generic;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// A user control that presents UI for Connecting to an PostGIS FDO provider.
    /// </summary>
    public partial class PostGISConnectionControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxServiceName;
        private System.Windows.Forms.Label labelServiceNameName;
        private System.Windows.Forms.ComboBox comboBoxDataStore;
        private System.Windows.Forms.CheckBox checkBoxShowForeignDataStores;
        private System.Windows.Forms.Label labelDataStore;
        private System.Windows.Forms.Button buttonLogin;
        private System.ComponentModel.Container components;
        protected IDataConnectPlugin _plugin;
        /// <summary>
        /// Set whenever the connection name, service name or foreign-store option changes; nothing
        /// shown reads it back.
        /// </summary>
        protected bool _bDataStoresNeedUpdating;//whether it's necessary to refresh data stores
        protected string _strUserName;
        protected string _strPassword;
        protected bool _bRememberPassword;
        /// <summary>
        /// Gates the data store combo and Connect button; the UserName and Password setters clear
        /// it whenever either value actually changes.
        /// </summary>
        protected bool _bLoginSuccess;
        /// <summary>
        /// Localized text of the "Create new" combo entry, cached so a committed selection can be
        /// compared against it.
        /// </summary>
        protected string _strCreateNewDataStoreItem;

        /// <summary>
        /// Default constructor for this class.
        /// </summary>
        public PostGISConnectionControl()
        {
            _plugin = null;
            // Starts true so the first look at the data stores counts as stale.
            _bDataStoresNeedUpdating = true;
            _strUserName = String.Empty;
            _strPassword = String.Empty;
            _bRememberPassword = false;
            _bLoginSuccess = false;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The foreign data stores option is not used
            checkBoxShowForeignDataStores.Visible = false;

            // Establish a cached value for the value shown in the comboBoxDataStore for the "Create new"
            // This has to be localized, and we do not want to localize on the selection event
            string strTypeName;
            // Looked up once here so the selection handler only compares strings and never
            // localizes.
            strTypeName = UIRes.ResourceMgr.Instance.GetString("Rdbms.Connect.DataStore.ComboBox.New");
            _strCreateNewDataStoreItem = strTypeName;

            // Add any initialization after the InitializeComponent() call
            this.textBoxConnectionName.TextChanged += this.Controls_TextChanged;
            this.textBoxServiceName.TextChanged += this.Controls_TextChanged;
            this.comboBoxDataStore.TextChanged += this.comboBoxDataStore_TextChanged;
            this.comboBoxDataStore.SelectionChangeCommitted += this.comboBoxDataStore_SelectionChangeCommitted;
            this.checkBoxShowForeignDataStores.CheckedChanged += this.checkBoxShowForeignDataStores_CheckedChanged;
        }

        #region Protected

        #region Methods

        /// <summary>
        /// This method performs update of various UI elements.
        /// </summary>
        protected void EnableControls()
        {
            // Login needs a non-blank connection name and service name; both getters trim, so
            // whitespace alone counts as empty.
            this.buttonLogin.Enabled = (!string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName));
            // The data store list stays disabled until a login has succeeded for the current
            // credentials.
            this.comboBoxDataStore.Enabled = (!string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName) && _bLoginSuccess);
            checkBoxShowForeignDataStores.Enabled = comboBoxDataStore.Enabled;
            // Connect additionally needs a non-blank data store, so typing into the combo is
            // enough to enable it.
            buttonConnect.Enabled = !string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName) && _bLoginSuccess
                && !string.IsNullOrEmpty(this.DataStoreName);
        }

        /// <summary>
        /// This is called when user presses the Connect button to connect using the specified Connection Name.
        /// </summary>
        protected void OnConnect()
        {
            WaitCursor wait = null;
            // The plugin is read into a local for the null test, but the calls below go through
            // the field again.
            IDataConnectPlugin connectPlugin = _plugin;
            if (connectPlugin != null)
            {
                // An already open connection is left alone, with no reconnect and no notification.
                if (connectPlugin.ConnectionState != ConnectionState.ConnectionState_Open)
                {
                    wait = new WaitCursor();
                    try
                    {
                        _plugin.Connect();
                    }
                    finally
                    {
                        // The wait cursor is disposed in finally so it is cleared even when
                        // Connect throws.
                        wait.Dispose();
                    }
                    // State is read back from the plugin after Connect rather than taken from
                    // Connect's return value.
                    if (ConnectionState.ConnectionState_Open == _plugin.ConnectionState)
                    {
                        _plugin.DataConnectUI.ConnectedToFeatureSource(ConnectionName);
                    }
                    else
                    {
                        // A failed connect pushes a message onto the map error stack and then
                        // shows that stack in a dialog.
                        DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect")); // NOXLATE
                        DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }
            }
        }

        /// <summary>
        /// This method captures the keyboard messages directed to this pane.
        /// </summary>
        /// <param name="msg">the reference to the Message object.</param>
        /// <param name="keyData">one of the Keys values representing the key that was pressed.</param>
        /// <returns>true if the key was processed.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                // While the combo has focus, Enter is only consumed when the list is closed, so an
                // open list keeps Enter for itself.
                if (this.comboBoxDataStore.ContainsFocus)
                {
                    if (!this.comboBoxDataStore.DroppedDown)
                    {
                        OnDataStoreEnterPress();
                        return true;
                    }
                }
                else if (this.buttonConnect.Enabled)
                {
                    // Enter prefers Connect over Login whenever Connect is already enabled.
                    this.buttonConnect.PerformClick();
                    return true;
                }
                else if (this.buttonLogin.Enabled)
                {
                    // Focus moves to Login before clicking it, so keyboard focus ends up on the
                    // button.
                    this.buttonLogin.Focus();
                    this.buttonLogin.PerformClick();
                    return true;
                }
            }
            // Other keys, and Enter when nothing applies, go on to the normal handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Event Handlers

        protected void Controls_TextChanged(object sender, System.EventArgs e)
        {
            // Editing any connection field marks the data stores as stale and re-evaluates which
            // buttons are enabled.
            _bDataStoresNeedUpdating = true;
            EnableControls();
        }

        /// <summary>
        /// This method handles the changes to the Show Foreign Data Stores checkbox.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void checkBoxShowForeignDataStores_CheckedChanged(object sender, System.EventArgs e)
        {
            _bDataStoresNeedUpdating = true;
            EnableControls();
        }

        /// <summary>
        /// This method handles authentication.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void buttonLogin_Click(object sender, System.EventArgs e)
        {
            // The service name goes in as custom data with the key "Service"; the credential keys
            // "Username" and "Password" match what SetPlugin reads back.
            Hashtable customData = new Hashtable();
            string serviceName = ServiceName;
            customData["Service"] = serviceName; // NOXLATE
            FdoValidateCredentials validator = new FdoValidateCredentials(_plugin.ProviderName, "Username", "Password", customData); // NOXLATE
            // The dialog opens pre-filled with the current credentials and Remember Password
            // option.
            ConnectionLoginForm loginForm = new ConnectionLoginForm(ConnectionName, UserName, Password, RememberPassword);
            loginForm.ValidateCredentials += new ConnectionLoginForm.ValidateCredentialsEventHandler(validator.FdoValidateCredentialsEventHandler);
            // Auto roll-up of the palette set is turned off while the modal dialog is open and
            // restored afterwards.
            PaletteSetAutoRollUpHelper.Disable();
            if (System.Windows.Forms.DialogResult.OK == loginForm.ShowDialog(this))
            {
                // UserName and Password are assigned before the flag is set, because their setters
                // clear the flag when a value changes.
                UserName = loginForm.UserName;
                Password = loginForm.Password;
                RememberPassword = loginForm.RememberPassword;
                // On Cancel the flag keeps its earlier value, so an earlier successful login stays
                // valid.
                _bLoginSuccess = true;
            }
            PaletteSetAutoRollUpHelper.Restore();
            if (loginForm != null)
                loginForm.Dispose();
            this.EnableControls();
            // After a successful login, focus moves to the next control in tab order.
            if( _bLoginSuccess )
            {
                // Passing focus to the next control if login succeed
                Control next = GetNextControl(buttonLogin, true);
                if (next != null)
                    next.Focus();
            }
        }

        /// <summary>
        /// This method handles connection.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void buttonConnect_Click(object sender, System.EventArgs e)
        {
            OnConnect();
        }

        /// <summary>
        /// This method handles the event when the users drops the list of available datastores.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void comboBoxDataStore_DropDown(object sender, System.EventArgs e)
        {
            this.RestoreDataStore();
        }

        /// <summary>
        /// This method handles the event when Data store text is changed.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void comboBoxDataStore_TextChanged(object sender, System.EventArgs e)
        {
            EnableControls();
        }

        /// <summary>
        /// This method handles the event when Data store Selection is changed.
        /// </summary>
        /// <param name="sender">the object which broadcasts the event.</param>
        /// <param name="e">associated event arguments.</param>
        protected void comboBoxDataStore_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Due to the widget displaying a text box and thus showing the contents of the item, normal
            // localization does not work with this widget.  It must explicitly set the text box besed
            // a cached copy of the property string.
            if (_strCreateNewDataStoreItem == comboBoxDataStore.SelectedItem)
            {
                // Only the "Create new" entry triggers this; any other committed selection does
                // nothing here.
                OnCreateNewDataStoreSelected();
            }
        }

        #endregion

        #endregion

        #region Public

        #region Methods

        /// <summary>
        /// This method should be called after the user has opened the DataConnect palette. It allows the Data Connection UI to be populated with the existing configuration.
        /// </summary>
        /// <param name="plugin">a reference to the actual FDO plugin.</param>
        /// <exception cref="System.ArgumentNullException">This exception is thrown if plugin is null</exception>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            if (null == plugin)
            {
                // A null plugin is rejected before any state is changed.
                throw new System.ArgumentNullException();
            }
            _plugin = plugin;
            // Login is reset first; only a remembered password below sets it back to true.
            _bLoginSuccess = false;
            // There are 2 scenarios for SetPlugin()
            //
            // a) Control was used for making a new connection
            // b) Control was used for modifying an existing connection
            //
            // In the case of the first scenario, we want to creates some
            // defaults.  But for the second scenario, we just re-use
            // the provided data
            if (!String.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                IDictionary connectionProperties = plugin.ConnectionProperties;
                ConnectionName = plugin.FeatureSourceName;
                // Each property may be missing from the dictionary; a missing one becomes an empty
                // string.
                if (connectionProperties["Service"] != null)
                {
                    ServiceName = ((MgFdoProperty)connectionProperties["Service"]).CurrentValue;
                }
                else
                {
                    ServiceName = String.Empty;
                }
                // The combo list is cleared first so entries from an earlier plugin don't carry
                // over.
                comboBoxDataStore.Items.Clear();
                if (connectionProperties["DataStore"] != null)
                {
                    MgFdoProperty mgFdoProperty = (MgFdoProperty)connectionProperties["DataStore"];
                    IList valueEnums = mgFdoProperty.ValueEnums;
                    if (valueEnums != null)
                    {
                        foreach (string valueEnum in valueEnums)
                        {
                            comboBoxDataStore.Items.Add(valueEnum);
                        }
                    }
                    // The current data store value is set after the list is filled, as combo text.
                    DataStoreName = mgFdoProperty.CurrentValue;
                }
                else
                {
                    DataStoreName = String.Empty;
                }
                // Stored credentials are loaded only when the remembered-password key is present.
                if (connectionProperties[plugin.PasswordRememberedParameterKey] != null)
                {
                    // The connection was remembered with the username and password in it. 
                    // Use these values.
                    if (connectionProperties["Username"] != null)
                    {
                        UserName = ((MgFdoProperty)connectionProperties["Username"]).CurrentValue;
                    }
                    else
                    {
                        UserName = String.Empty;
                    }
                    if (connectionProperties["Password"] != null)
                    {
                        Password = ((MgFdoProperty)connectionProperties["Password"]).CurrentValue;
                    }
                    else
                    {
                        Password = String.Empty;
                    }
                    RememberPassword = true;
                    // Set after UserName and Password, since assigning them would clear the flag
                    // again.
                    _bLoginSuccess = true;
                }
                else
                {
                    UserName = String.Empty;
                    Password = String.Empty;
                    RememberPassword = false;
                }
            }
            else
            {
                // A new connection gets a generated unique name built from the plugin's prefix.
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                ServiceName = String.Empty;
                DataStoreName = String.Empty;
                UserName = String.Empty;
                Password = String.Empty;
                RememberPassword = false;
            }
            this.EnableControls();
        }

        #endregion


        #region Properties

        /// <summary>
        /// This property is used to set or get the Connection Name.
        /// </summary>
        public string ConnectionName
        {
            // Leading and trailing whitespace is trimmed from this and the other text getters; the
            // setters store the value as given.
            get { return this.textBoxConnectionName.Text.Trim(); }
            set { this.textBoxConnectionName.Text = value; }
        }

        /// <summary>
        /// This property is used to set or get the text in the Service Name text box.
        /// </summary>
        public string ServiceName
        {
            get { return this.textBoxServiceName.Text.Trim(); }
            set { this.textBoxServiceName.Text = value; }
        }

        /// <summary>
        /// This property is used to set or get the text in the Data Store combobox.
        /// </summary>
        public string DataStoreName
        {
            get { return this.comboBoxDataStore.Text.Trim(); }
            set { this.comboBoxDataStore.Text = value; }
        }

        /// <summary>
        /// This property is used to set or get UserName
        /// </summary>
        public string UserName
        {
            get { return _strUserName; }
            set
            {
                // Reassigning the same value keeps the login state; only a real change invalidates
                // it.
                if (_strUserName != value)
                {
                    _strUserName = value;
                    _bLoginSuccess = false;
                }
            }
        }

        /// <summary>
        /// This property is used to set or get the Password
        /// </summary>
        public string Password
        {
            get { return _strPassword; }
            set
            {
                if (_strPassword != value)
                {
                    _strPassword = value;
                    _bLoginSuccess = false;
                }
            }
        }

        /// <summary>
        /// This property is used to set or get the Remember Password option
        /// </summary>
        public bool RememberPassword
        {
            get { return _bRememberPassword; }
            set { _bRememberPassword = value; }
        }
        #endregion
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// This method is required for Windows.Forms Designer support - 
        /// do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostGISConnectionControl));
            this.buttonConnect = new System.Windows.Forms.Button();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxServiceName = new System.Windows.Forms.TextBox();
            this.labelServiceNameName = new System.Windows.Forms.Label();
            this.comboBoxDataStore = new System.Windows.Forms.ComboBox();
            this.checkBoxShowForeignDataStores = new System.Windows.Forms.CheckBox();
            this.labelDataStore = new System.Windows.Forms.Label();
            this.buttonLogin = new System.Windows.Forms.Button();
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
            // textBoxServiceName
            // 
            resources.ApplyResources(this.textBoxServiceName, "textBoxServiceName");
            this.textBoxServiceName.Name = "textBoxServiceName";
            // 
            // labelServiceNameName
            // 
            resources.ApplyResources(this.labelServiceNameName, "labelServiceNameName");
            this.labelServiceNameName.Name = "labelServiceNameName";
            // 
            // comboBoxDataStore
            // 
            resources.ApplyResources(this.comboBoxDataStore, "comboBoxDataStore");
            this.comboBoxDataStore.FormattingEnabled = true;
            this.comboBoxDataStore.Name = "comboBoxDataStore";
            this.comboBoxDataStore.DropDown += new System.EventHandler(this.comboBoxDataStore_DropDown);
            // 
            // checkBoxShowForeignDataStores
            // 
            resources.ApplyResources(this.checkBoxShowForeignDataStores, "checkBoxShowForeignDataStores");
            this.checkBoxShowForeignDataStores.Name = "checkBoxShowForeignDataStores";
            this.checkBoxShowForeignDataStores.UseVisualStyleBackColor = true;
            // 
            // labelDataStore
            // 
            resources.ApplyResources(this.labelDataStore, "labelDataStore");
            this.labelDataStore.Name = "labelDataStore";
            // 
            // buttonLogin
            // 
            resources.ApplyResources(this.buttonLogin, "buttonLogin");
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            // 
            // PostGISConnectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.labelDataStore);
            this.Controls.Add(this.checkBoxShowForeignDataStores);
            this.Controls.Add(this.comboBoxDataStore);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Controls.Add(this.textBoxServiceName);
            this.Controls.Add(this.labelServiceNameName);
            this.Name = "PostGISConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
