/*
 * Provides the WinForms pieces of an RDBMS data connection. OracleConnectionControl collects a
 * connection name, service, credentials, data store and version, and enables each step only once
 * the previous ones are filled in and a login has succeeded. SetPlugin must run first: it loads
 * values from the plugin's existing feature source or sets defaults, and later login and connect
 * calls use that plugin. Login goes through a modal credentials dialog; Connect hands the
 * connection name to the plugin and reports the result. The smaller Rdbms classes lazily create
 * and cache schema-browse and layer-configure controls, and pass the plugin back to them when its
 * state changes.
 */
namespace Autodesk.Gis.Map.DataConnect.UI
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Data;
	using System.Windows.Forms;

	using OSGeo.MapGuide;

	using Autodesk.Gis.Map.UI;

	using ConnectionState = OSGeo.FDO.Connections.ConnectionState;

	public partial class OracleConnectionControl : UserControl
	{
		#region Winform Designer generated code

		private Button buttonConnect;
		private TextBox textBoxConnectionName;
		private Label labelConnectionName;
		private TextBox textBoxServiceName;
		private Label labelServiceNameName;
		private ComboBox comboBoxDataStore;
		private CheckBox checkBoxShowForeignDataStores;
		private Label labelDataStore;
		private Label labelVersion;
		private ComboBox comboBoxVersion;
		private Button buttonLogin;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OracleConnectionControl));
			this.buttonConnect = new System.Windows.Forms.Button();
			this.textBoxConnectionName = new System.Windows.Forms.TextBox();
			this.labelConnectionName = new System.Windows.Forms.Label();
			this.textBoxServiceName = new System.Windows.Forms.TextBox();
			this.labelServiceNameName = new System.Windows.Forms.Label();
			this.comboBoxDataStore = new System.Windows.Forms.ComboBox();
			this.checkBoxShowForeignDataStores = new System.Windows.Forms.CheckBox();
			this.labelDataStore = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.comboBoxVersion = new System.Windows.Forms.ComboBox();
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
			// labelVersion
			// 
			resources.ApplyResources(this.labelVersion, "labelVersion");
			this.labelVersion.Name = "labelVersion";
			// 
			// comboBoxVersion
			// 
			resources.ApplyResources(this.comboBoxVersion, "comboBoxVersion");
			this.comboBoxVersion.FormattingEnabled = true;
			this.comboBoxVersion.Name = "comboBoxVersion";
			// 
			// buttonLogin
			// 
			resources.ApplyResources(this.buttonLogin, "buttonLogin");
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.UseVisualStyleBackColor = true;
			this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
			// 
			// OracleConnectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.buttonLogin);
			this.Controls.Add(this.comboBoxVersion);
			this.Controls.Add(this.comboBoxDataStore);
			this.Controls.Add(this.textBoxConnectionName);
			this.Controls.Add(this.textBoxServiceName);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelDataStore);
			this.Controls.Add(this.checkBoxShowForeignDataStores);
			this.Controls.Add(this.buttonConnect);
			this.Controls.Add(this.labelConnectionName);
			this.Controls.Add(this.labelServiceNameName);
			this.Name = "OracleConnectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Assigned only by SetPlugin; buttonLogin_Click reads ProviderName from it without a null
		/// check, so SetPlugin must be called before the user can log in.
		/// </summary>
		protected IDataConnectPlugin _plugin = null;
		protected RdbmsVersionsCtrlHelper _rdbmsVersionsCtrlHelper = null;
		protected bool _bDataStoresNeedUpdating = true;
		protected string _strUserName = String.Empty;
		protected string _strPassword = String.Empty;
		protected bool _bRememberPassword = false;
		/// <summary>
		/// Gates the data store, version and Connect controls in EnableControls. It is reset by
		/// SetPlugin and whenever the service, user name or password changes to a different value.
		/// It is set by a confirmed login dialog or by restored remembered credentials.
		/// </summary>
		protected bool _bLoginSuccess = false;
		/// <summary>
		/// Localized text of the "create new" data store entry, so EnableControls does not treat
		/// that entry as a real data store.
		/// </summary>
		protected string _strCreateNewDataStoreItem = null;
		/// <summary>
		/// Set when the user commits a data store selection and consumed by the next data store
		/// TextChanged, which then resets the version to Live once.
		/// </summary>
		protected bool _bNeedSetVersionAsLive = false;

		public OracleConnectionControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			#region Resize checkBoxShowForeignDataStores.Width to accommodate text in current UI culture.
			// Measure width of checkbox text.
			Graphics graphics = checkBoxShowForeignDataStores.CreateGraphics();
			// The text is measured before the graphics object is disposed, because the measured
			// size is needed for the width below.
			Font ftextbox = checkBoxShowForeignDataStores.Font;
			SizeF text = graphics.MeasureString(checkBoxShowForeignDataStores.Text, ftextbox);
			if (graphics != null)
				graphics.Dispose();

			// Adjust width to avoid clipping of text and checkbox.
			double width = HiPPI.HiDpi.GetMonitorDpiXScale(IntPtr.Zero) * 20;
			checkBoxShowForeignDataStores.AutoSize = false;
			// Width is the text width plus 20 pixels scaled by monitor DPI; for example, at 1.5
			// scale a 100-pixel text gives 100 + 30 = 130. AutoSize is turned off first so this
			// width is not recalculated.
			checkBoxShowForeignDataStores.Width = Convert.ToInt32(text.Width + width);
			#endregion

			_strCreateNewDataStoreItem = UIRes.ResourceMgr.Instance.GetString("Rdbms.Connect.DataStore.ComboBox.New");

			// The helper owns the version combobox; version text, refresh and feature-source
			// version all go through it.
			_rdbmsVersionsCtrlHelper = new RdbmsVersionsCtrlHelper(this);
			_rdbmsVersionsCtrlHelper.AddVersionsControl(this.comboBoxVersion, true);

			// Handlers are attached after InitializeComponent so that the designer's initial text
			// assignments do not trigger EnableControls before the helper exists.
			this.textBoxConnectionName.TextChanged += new EventHandler(this.Controls_TextChanged);
			this.textBoxServiceName.TextChanged += new EventHandler(this.Controls_TextChanged);
			this.comboBoxDataStore.TextChanged += new EventHandler(this.comboBoxDataStore_TextChanged);
			this.comboBoxDataStore.Validating += new CancelEventHandler(this.comboBoxDataStore_Validating);
			this.comboBoxDataStore.SelectionChangeCommitted += new EventHandler(this.comboBoxDataStore_SelectionChangeCommitted);
			this.checkBoxShowForeignDataStores.CheckedChanged += new EventHandler(this.checkBoxShowForeignDataStores_CheckedChanged);
			this._rdbmsVersionsCtrlHelper.VersionsControl.TextChanged += new EventHandler(this.comboBoxVersions_TextChanged);

			GC.KeepAlive(this);
		}

		#region Accessor Methods
		/// <summary>
		/// Loads the form from the plugin. Login is cleared first, then each field is filled in.
		/// The remembered-password branch sets _bLoginSuccess true only after the ServiceName,
		/// UserName and Password setters have run, because any of them may reset it to false.
		/// </summary>
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			if (null == plugin)
				throw new ArgumentNullException();

			_plugin = plugin;
			_bLoginSuccess = false;

			// If we already have a FeatureSource, retrieve connection parameters from there.
			if (!String.IsNullOrEmpty(plugin.FeatureSourceName))
			{
				IDictionary connection = plugin.ConnectionProperties;

				this.ConnectionName = plugin.FeatureSourceName;

				// A missing connection property gives an empty field; a present one is read as an
				// MgFdoProperty's CurrentValue.
				if (null != connection["Service"])
					this.ServiceName = (((MgFdoProperty)(connection["Service"])).CurrentValue);
				else
					this.ServiceName = String.Empty;

				// Cleared so that data stores listed for a previous plugin do not remain when this
				// one has no DataStore property or no enumerated values.
				this.comboBoxDataStore.Items.Clear();

				if (null != connection["DataStore"])
				{
					MgFdoProperty property = (MgFdoProperty)connection["DataStore"];

					IList enums = property.ValueEnums;
					if (null != enums)
					{
						foreach (String strEnum in enums)
						{
							this.comboBoxDataStore.Items.Add(strEnum);
						}
					}

					// Set after the items are added so the text can match one of the listed
					// entries.
					this.DataStoreName = property.CurrentValue;
				}
				else
					this.DataStoreName = String.Empty;

				string strVersion = this._rdbmsVersionsCtrlHelper.GetFeatureSourceVersion(plugin.FeatureSourceName);
				if (!String.IsNullOrEmpty(strVersion))
				{
					this.VersionName = strVersion;
					this._rdbmsVersionsCtrlHelper.SelectedVersion = strVersion;
				}
				else
					this.VersionName = String.Empty;

				// Only the presence of the remembered-password key decides whether stored
				// credentials are restored; otherwise the credentials are blanked.
				if (null != connection[plugin.PasswordRememberedParameterKey])
				{
					if (null != connection["Username"])
						this.UserName = (((MgFdoProperty)(connection["Username"])).CurrentValue);
					else
						this.UserName = String.Empty;

					if (null != connection["Password"])
						this.Password = (((MgFdoProperty)(connection["Password"])).CurrentValue);
					else
						this.Password = String.Empty;

					this.RememberPassword = true;

					// It must be a live connection since we can get the password.
					_bLoginSuccess = true;
				}
				else
				{
					this.UserName = String.Empty;
					this.Password = String.Empty;
					this.RememberPassword = false;
				}
			}
			else
			{
				// With no existing feature source, a fresh unique name is generated from the
				// plugin's prefix and every other field is emptied.
				this.ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
				this.ServiceName = String.Empty;
				this.DataStoreName = String.Empty;
				this.VersionName = String.Empty;

				this.UserName = String.Empty;
				this.Password = String.Empty;
				this.RememberPassword = false;
			}

			if (null != _rdbmsVersionsCtrlHelper)
				_rdbmsVersionsCtrlHelper.Plugin = this._plugin;

			// Runs last so the enabled state reflects all values just assigned.
			EnableControls();
		}

		/// <summary>
		/// Getters in this group trim the text and setters store it as given, so "  conn " is set
		/// but read back as "conn".
		/// </summary>
		public string ConnectionName
		{
			get
			{
				string names = this.textBoxConnectionName.Text.Trim();
				GC.KeepAlive(this);
				return names;
			}
			set
			{
				this.textBoxConnectionName.Text = value;
				GC.KeepAlive(this);
			}
		}

		public string ServiceName
		{
			get
			{
				string services = this.textBoxServiceName.Text.Trim();
				GC.KeepAlive(this);
				return services;
			}
			set
			{
				// Login is invalidated only on a real change; assigning the text also raises
				// Controls_TextChanged, which re-runs EnableControls.
				if (this.textBoxServiceName.Text != value)
				{
					this.textBoxServiceName.Text = value;
					_bLoginSuccess = false;
				}
			}
		}

		public string DataStoreName
		{
			get
			{
				string names = this.comboBoxDataStore.Text.Trim();
				GC.KeepAlive(this);
				return names;
			}
			set
			{
				this.comboBoxDataStore.Text = value;
				GC.KeepAlive(this);
			}
		}

		public string VersionName
		{
			get
			{
				string versions = this._rdbmsVersionsCtrlHelper.VersionsControl.Text.Trim();
				GC.KeepAlive(this);
				return versions;
			}
			set
			{
				this._rdbmsVersionsCtrlHelper.VersionsControl.Text = value;
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Credentials live in fields rather than controls and are edited only through the login
		/// dialog; any change invalidates the current login.
		/// </summary>
		public string UserName
		{
			get
			{
				return this._strUserName;
			}
			set
			{
				if (_strUserName != value)
				{
					_strUserName = value;
					_bLoginSuccess = false;
				}
			}
		}

		public string Password
		{
			get
			{
				return this._strPassword;
			}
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
		/// A plain flag with no effect on login state.
		/// </summary>
		public bool RememberPassword
		{
			get
			{
				return this._bRememberPassword;
			}
			set
			{
				_bRememberPassword = value;
			}
		}

        /// <summary>
        /// Sets the selected version on the FeatureSource.
        /// </summary>
        public void SetVersion()
        {
            this._rdbmsVersionsCtrlHelper.SetVersionOnFeatureSource();
            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// Enables controls as a chain of prerequisites. Login needs a name and a service. The data
        /// store combobox and its checkbox also need a successful login. Versions also need a real
        /// data store, and Connect needs a version as well. For example, after login with an empty
        /// data store, only Login, the data store combobox and the checkbox are enabled.
        /// </summary>
        protected void EnableControls()
        {
            bool dataStoreHasValue = false;

            this.buttonLogin.Enabled = (!String.IsNullOrEmpty(ConnectionName) && !String.IsNullOrEmpty(ServiceName));

            this.comboBoxDataStore.Enabled = (!String.IsNullOrEmpty(ConnectionName)
                                                && !String.IsNullOrEmpty(ServiceName)
                                                && _bLoginSuccess);

            // If the datastore is empty or is "Create New Datastore..." we don't have the
            // data to create a valid FdoConnection.
            if (!String.IsNullOrEmpty(DataStoreName) && DataStoreName != _strCreateNewDataStoreItem)
                dataStoreHasValue = true;

            this.checkBoxShowForeignDataStores.Enabled = this.comboBoxDataStore.Enabled;

            this._rdbmsVersionsCtrlHelper.VersionsControl.Enabled = (!String.IsNullOrEmpty(ConnectionName)
                                                                        && !String.IsNullOrEmpty(ServiceName)
                                                                        && _bLoginSuccess
                                                                        && dataStoreHasValue);

            this.buttonConnect.Enabled = (!String.IsNullOrEmpty(ConnectionName)
                                            && !String.IsNullOrEmpty(ServiceName)
                                            && _bLoginSuccess
                                            && dataStoreHasValue
                                            && !String.IsNullOrEmpty(VersionName));

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Does nothing when there is no plugin or the plugin is already open. The wait cursor
        /// covers only the Connect call. On success the data connect UI is told which feature
        /// source was connected; otherwise an error is pushed and the error stack dialog is shown.
        /// </summary>
        protected void OnConnect()
        {
            WaitCursor waitCursor = null;

            IDataConnectPlugin plugin = _plugin;
            if (null != plugin)
            {
                if (ConnectionState.ConnectionState_Open != plugin.ConnectionState)
                {
                    ConnectionState state;
                    using (waitCursor = new WaitCursor())
                    {
                        _plugin.ConnectionName = ConnectionName;
                        state = _plugin.Connect();
                    }
                    if (ConnectionState.ConnectionState_Open == state)
                    {
                        _plugin.DataConnectUI.ConnectedToFeatureSource(this._plugin.ConnectionName);
                    }
                    else
                    {
                        DataConnectUtils.PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
                        DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
                    }
                }
                GC.KeepAlive(this);
            }
        }

		#region Virtual methods
		/// <summary>
		/// Enter first goes to the data store combobox when it has focus and its list is closed.
		/// With the list open the key falls through to the base, so the combobox handles it itself.
		/// Otherwise Enter clicks Connect if enabled, else Login; returning true marks the key as
		/// handled.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            if (keyData == Keys.Enter)
            {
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
                    this.buttonConnect.PerformClick();
                    GC.KeepAlive(this);
                    return true;
                }
                else if (this.buttonLogin.Enabled)
                {
                    this.buttonLogin.PerformClick();
                    GC.KeepAlive(this);
                    return true;
                }
            }

			return base.ProcessCmdKey (ref msg, keyData);
		}
		#endregion

		#region Protected Event Handling Methods
		/// <summary>
		/// Any name or service edit marks the data store list and the versions as stale before
		/// re-evaluating which controls are enabled.
		/// </summary>
		protected void Controls_TextChanged(Object sender, EventArgs e)
		{
			_bDataStoresNeedUpdating = true;
			_rdbmsVersionsCtrlHelper.NeedsRefreshing = true;
			EnableControls();
		}

		protected void checkBoxShowForeignDataStores_CheckedChanged(Object sender, EventArgs e)
		{
			_bDataStoresNeedUpdating = true;
			_rdbmsVersionsCtrlHelper.NeedsRefreshing = true;
			EnableControls();
		}

		/// <summary>
		/// Builds a validator from the provider name, the credential key names and the service,
		/// then opens a prefilled login dialog. Palette auto-roll-up is disabled for the modal
		/// dialog and restored afterwards. On OK the credentials are copied back before
		/// _bLoginSuccess is set, because those setters may clear it. After a success, focus moves
		/// to the next control in tab order after Login.
		/// </summary>
		protected void buttonLogin_Click(Object sender, EventArgs e)
		{
			Hashtable hashEssentials = new Hashtable();
			hashEssentials["Service"] = this.ServiceName;
			FdoValidateCredentials fdoValidateCredentials = new FdoValidateCredentials(_plugin.ProviderName, "Username", "Password", hashEssentials);

			ConnectionLoginForm frmConnectionLogin = new ConnectionLoginForm(this.ConnectionName, this.UserName, this.Password, this.RememberPassword);
			frmConnectionLogin.ValidateCredentials += new ConnectionLoginForm.ValidateCredentialsEventHandler(fdoValidateCredentials.FdoValidateCredentialsEventHandler);

			PaletteSetAutoRollUpHelper.Disable();
			if (DialogResult.OK == frmConnectionLogin.ShowDialog(this))
			{
				this.UserName = frmConnectionLogin.UserName;
				this.Password = frmConnectionLogin.Password;
				this.RememberPassword = frmConnectionLogin.RememberPassword;
				_bLoginSuccess = true;
			}
			PaletteSetAutoRollUpHelper.Restore();
			if (null != frmConnectionLogin)
				frmConnectionLogin.Dispose();

            EnableControls();
            if (_bLoginSuccess)
            {
                Control control = this.GetNextControl(this.buttonLogin, true);
                if (null != control)
                    control.Focus();
            }
            GC.KeepAlive(this);
		}

		protected void buttonConnect_Click(Object sender, EventArgs e)
		{
			OnConnect();
		}

		/// <summary>
		/// Opening the list calls RestoreDataStore before the items are shown.
		/// </summary>
		protected void comboBoxDataStore_DropDown(Object sender, EventArgs e)
		{
			this.RestoreDataStore();
		}

		/// <summary>
		/// The Live reset happens once per committed selection and only when the new data store
		/// text is not empty. SelectedVersion is cleared before RefreshVersions so the refreshed
		/// list starts at Live.
		/// </summary>
		protected void comboBoxDataStore_TextChanged(Object sender, EventArgs e)
		{
			_rdbmsVersionsCtrlHelper.NeedsRefreshing = true;
			EnableControls();

			if (_bNeedSetVersionAsLive)
			{
				_bNeedSetVersionAsLive = false;
				if (!String.IsNullOrEmpty(this.comboBoxDataStore.Text))
				{
					// Ensure we're set to Live before refreshing versions
					this._rdbmsVersionsCtrlHelper.SelectedVersion = String.Empty;
					this._rdbmsVersionsCtrlHelper.RefreshVersions();
				}
			}

            GC.KeepAlive(this);
		}

		/// <summary>
		/// Never cancels validation; versions are refreshed only when the version control is
		/// enabled and a data store is typed.
		/// </summary>
		protected void comboBoxDataStore_Validating(Object sender, CancelEventArgs e)
		{
			e.Cancel = false;
			// Populate version listbox whenever the data store combobox changes.
			if (this._rdbmsVersionsCtrlHelper.VersionsControl.Enabled &&
				!String.IsNullOrEmpty(this.comboBoxDataStore.Text))
			{
				this._rdbmsVersionsCtrlHelper.RefreshVersions();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The flag is set here so the TextChanged that follows the selection performs the Live
		/// reset. SelectedItem is typed object, so the comparison is by reference and matches only
		/// when the list holds that same string instance.
		/// </summary>
		protected void comboBoxDataStore_SelectionChangeCommitted(Object sender, EventArgs e)
		{
			_bNeedSetVersionAsLive = true;
			if (_strCreateNewDataStoreItem == this.comboBoxDataStore.SelectedItem)
				OnCreateNewDataStoreSelected();
		}

		protected void comboBoxVersions_TextChanged(Object sender, EventArgs e)
		{
			EnableControls();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// base.Dispose sits in finally so base cleanup still runs if disposing the components
		/// throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Clean up any components being used.
					if (components != null)
						components.Dispose();

					GC.KeepAlive(this);
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// Schema-browse control for RDBMS providers that always requires a geometry property.
	/// </summary>
	public class RdbmsBrowseSchemaControl : GenericBrowseSchemaControl
	{
		#region Winform Designer generated code
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RdbmsBrowseSchemaControl));
			this.SuspendLayout();
			// 
			// RdbmsBrowseSchemaControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "RdbmsBrowseSchemaControl";
			this.Size = new System.Drawing.Size(346, 339);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Constructors
		public RdbmsBrowseSchemaControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Accessor Methods
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			base.SetPlugin(plugin);
		}
		#endregion

		#region Virtual methods
		/// <summary>
		/// Always true, whatever the plugin or schema.
		/// </summary>
		public override bool RequiresGeometryProperty
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Clean up any components being used.
					if (components != null)
						components.Dispose();

					GC.KeepAlive(this);
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// Schema-browse plugin whose control is an RdbmsBrowseSchemaControl.
	/// </summary>
	public class RdbmsBrowseSchemaPlugin : GenericBrowseSchemaPlugin
	{
		#region Constructors
		public RdbmsBrowseSchemaPlugin(string strProviderName)
			: base(strProviderName)
		{
		}

		public RdbmsBrowseSchemaPlugin()
			: base()
		{
		}
		#endregion

		#region Accessor Methods
		/// <summary>
		/// Created on first access and cached; later calls return the same instance.
		/// </summary>
		public override Control PluginControl
		{
			get
			{
				if (null == CachedPluginControl)
					CachedPluginControl = new RdbmsBrowseSchemaControl();

				return CachedPluginControl;
			}
		}

		public override string ProviderName
		{
			get
			{
				return ProviderNameValue;
			}
		}
		#endregion

		#region Virtual methods
		/// <summary>
		/// Re-applies this plugin only if the cached control exists and is an
		/// RdbmsBrowseSchemaControl; before first access nothing happens.
		/// </summary>
		public override void PluginNoteStateChanged()
		{
			RdbmsBrowseSchemaControl control = this.CachedPluginControl as RdbmsBrowseSchemaControl;
			if (null != control)
				control.SetPlugin(this);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Holds no resources of its own, so disposal only forwards to the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// Layer-configuration control for RDBMS providers.
	/// </summary>
	public class RdbmsConfigureLayerControl : GenericConfigureLayerControl
	{
		#region Winform Designer generated code
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RdbmsConfigureLayerControl));
			this.SuspendLayout();
			// 
			// RdbmsConfigureLayerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "RdbmsConfigureLayerControl";
			this.Size = new System.Drawing.Size(346, 339);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Constructors
		public RdbmsConfigureLayerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Accessor Methods
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			base.SetPlugin(plugin);
		}
		#endregion

		#region Virtual methods
		/// <summary>
		/// Returns true for either value of useCompositeSymbolizations.
		/// </summary>
		protected override bool OnAddButtonClicked(bool useCompositeSymbolizations)
		{
			return true;
		}
		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Clean up any components being used.
					if (components != null)
						components.Dispose();

					GC.KeepAlive(this);
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}

	/// <summary>
	/// Plugin whose cached control is an RdbmsConfigureLayerControl.
	/// </summary>
	public class RdbmsConfigureLayerPlugin : GenericBrowseSchemaPlugin
	{
		#region Constructors
		public RdbmsConfigureLayerPlugin(string strProviderName)
			: base(strProviderName)
		{
		}

		public RdbmsConfigureLayerPlugin()
			: base()
		{
		}
		#endregion

		#region Accessor Methods
		/// <summary>
		/// Lazily created and cached in the same way as the schema-browse plugin's control.
		/// </summary>
		public override Control PluginControl
		{
			get
			{
				if (null == CachedPluginControl)
					CachedPluginControl = new RdbmsConfigureLayerControl();

				return CachedPluginControl;
			}
		}

		public override string ProviderName
		{
			get
			{
				return ProviderNameValue;
			}
		}
		#endregion

		#region Virtual methods
		/// <summary>
		/// Pushes the plugin to the cached control only when that control exists and is an
		/// RdbmsConfigureLayerControl.
		/// </summary>
		public override void PluginNoteStateChanged()
		{
			RdbmsConfigureLayerControl control = this.CachedPluginControl as RdbmsConfigureLayerControl;
			if (null != control)
				control.SetPlugin(this);
		}
		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
				base.Dispose(disposing);
		}

		#endregion
	}
}
