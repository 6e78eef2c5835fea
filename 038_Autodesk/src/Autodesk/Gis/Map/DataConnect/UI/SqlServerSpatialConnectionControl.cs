/*
 * Provides a Windows Forms panel for setting up a SQL Server Spatial feature-source connection
 * through a data-connect plug-in. The flow runs from connection name and service name, to a login
 * dialog, to choosing a data store, and then to Connect. SetPlugin must run first: it fills the
 * fields from the plug-in's connection properties, and the login and connect handlers read the
 * plug-in. A single login flag, together with the trimmed text of the three fields, decides
 * through EnableControls which steps are enabled. The flag is cleared whenever the user name or
 * password actually changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Gis.Map.ToolUtils;
using System.Collections;
using Autodesk.Gis.Map.UI;
using Autodesk.AutoCAD.ApplicationServices;
using OSGeo.MapGuide;
using OSGeo.FDO.Common;
using OSGeo.FDO.Connections;
using OSGeo.FDO.ClientServices;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;
using System.Runtime.InteropServices;
using Application = System.Windows.Forms.Application;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class SqlServerSpatialConnectionControl : System.Windows.Forms.UserControl
    {
        #region Class Members
										 
        /// <summary>
        /// Null until SetPlugin runs; OnConnect does nothing while it is null, and
        /// buttonLogin_Click reads its ProviderName.
        /// </summary>
        protected IDataConnectPlugin _plugin;
        /// <summary>
        /// Set to true at construction, on every text change in the name boxes and on each login
        /// click.
        /// </summary>
        protected bool _bDataStoresNeedUpdating;        // True if the list of DataStores needs updating.
        protected string _strUserName;
        protected string _strPassword;
        protected bool _bRememberPassword;
        protected bool _bWindowsAuthentication; // true if we want to use the windows authentication in SQL server
        /// <summary>
        /// Gates the data store combo box and the Connect button. It is set by an accepted login
        /// dialog or by a remembered password in SetPlugin, and cleared by SetPlugin or by any
        /// change to UserName or Password.
        /// </summary>
        protected bool _bLoginSuccess;
        /// <summary>
        /// Compared by object identity, not by text, in comboBoxDataStore_SelectionChangeCommitted.
        /// </summary>
        protected string _strCreateNewDataStoreItem;    // The "Create New..." item that is displayed in the Data Store combo box.
        #endregion

        #region Controls defined by the designer
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxServiceName;
        private System.Windows.Forms.Label labelServiceNameName;
        private System.Windows.Forms.ComboBox comboBoxDataStore;
        private System.Windows.Forms.Label labelDataStore;
        private System.Windows.Forms.Button buttonLogin;
        private System.ComponentModel.IContainer components;

		public SqlServerSpatialConnectionControl()
		{
			_plugin = null;
			_bDataStoresNeedUpdating = true;
			_strUserName = string.Empty;
			_strPassword = string.Empty;
			_bRememberPassword = false;
			_bLoginSuccess = false;
			// Stays false if any setup step throws, so the finally block disposes the half-built
			// control before the exception leaves the constructor.
			bool flag = false;
			try
			{
				this.InitializeComponent();
				this._strCreateNewDataStoreItem = ResourceMgr.Instance.GetString("Rdbms.Connect.DataStore.ComboBox.New");
				this.textBoxConnectionName.TextChanged += new EventHandler(this.Controls_TextChanged);
				this.textBoxServiceName.TextChanged += new EventHandler(this.Controls_TextChanged);
				this.comboBoxDataStore.TextChanged += new EventHandler(this.comboBoxDataStore_TextChanged);
				this.comboBoxDataStore.Validating += new CancelEventHandler(this.comboBoxDataStore_Validating);
				this.comboBoxDataStore.SelectionChangeCommitted += new EventHandler(this.comboBoxDataStore_SelectionChangeCommitted);
				// GC.KeepAlive(this) here and below only keeps this instance reachable up to that
				// call.
				GC.KeepAlive((object)this);
				flag = true;
			}
			finally
			{
				if (!flag)
					base.Dispose(true);
			}
        }

		private void DisposeComponents()
		{
			if (this.components == null)
				return;
			this.components.Dispose();
		}

		/// <summary>
		/// Layout is suspended while the child controls are created, localized from resources and
		/// added, so the control lays out once at the end.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SqlServerSpatialConnectionControl));
			this.buttonConnect = new System.Windows.Forms.Button();
			this.textBoxConnectionName = new System.Windows.Forms.TextBox();
			this.labelConnectionName = new System.Windows.Forms.Label();
			this.textBoxServiceName = new System.Windows.Forms.TextBox();
			this.labelServiceNameName = new System.Windows.Forms.Label();
			this.comboBoxDataStore = new System.Windows.Forms.ComboBox();
			this.labelDataStore = new System.Windows.Forms.Label();
			this.buttonLogin = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.buttonConnect.Click += new EventHandler(this.buttonConnect_Click);
			resources.ApplyResources((object) this.buttonConnect, "buttonConnect");
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.UseVisualStyleBackColor = true;
			resources.ApplyResources((object) this.textBoxConnectionName, "textBoxConnectionName");
			this.textBoxConnectionName.Name = "textBoxConnectionName";
			resources.ApplyResources((object) this.labelConnectionName, "labelConnectionName");
			this.labelConnectionName.Name = "labelConnectionName";
			resources.ApplyResources((object) this.textBoxServiceName, "textBoxServiceName");
			this.textBoxServiceName.Name = "textBoxServiceName";
			resources.ApplyResources((object) this.labelServiceNameName, "labelServiceNameName");
			this.labelServiceNameName.Name = "labelServiceNameName";
			resources.ApplyResources((object) this.comboBoxDataStore, "comboBoxDataStore");
			this.comboBoxDataStore.Name = "comboBoxDataStore";
			this.comboBoxDataStore.DropDown += new EventHandler(this.comboBoxDataStore_DropDown);
			resources.ApplyResources((object) this.labelDataStore, "labelDataStore");
			this.labelDataStore.Name = "labelDataStore";
			this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
			resources.ApplyResources((object) this.buttonLogin, "buttonLogin");
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.UseVisualStyleBackColor = true;
			resources.ApplyResources((object) this, "$this");
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add((Control) this.buttonLogin);
			this.Controls.Add((Control) this.labelDataStore);
			this.Controls.Add((Control) this.comboBoxDataStore);
			this.Controls.Add((Control) this.buttonConnect);
			this.Controls.Add((Control) this.textBoxConnectionName);
			this.Controls.Add((Control) this.labelConnectionName);
			this.Controls.Add((Control) this.textBoxServiceName);
			this.Controls.Add((Control) this.labelServiceNameName);
			this.Name = "SqlServerSpatialConnectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Public Properties
		// Set the plug-in to use.
		public void SetPlugin(IDataConnectPlugin plugin)
		{
			// Rejects null before any state changes, leaving the previous plug-in in place.
			if (null == plugin)
				throw new ArgumentNullException();

			_plugin = plugin;
			// Clears any earlier login so a result that belonged to another plug-in cannot enable
			// the data store or Connect.
			_bLoginSuccess = false;

			// Initialize our UI based on the FeatureSource, if any.
			if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
			{
				// For an existing source, each entry that is absent or null in this dictionary
				// falls back to an empty value below.
				IDictionary connectionProperties = plugin.ConnectionProperties;

				ConnectionName = plugin.FeatureSourceName; // it should be the same as FeatureSourceName

				if (null != connectionProperties["Service"])
					ServiceName = ((MgFdoProperty)connectionProperties["Service"]).CurrentValue;              
				else
					ServiceName = string.Empty;

				// Cleared so data store names from an earlier plug-in do not remain; the list is
				// then refilled from the property's ValueEnums.
				comboBoxDataStore.Items.Clear();

				if (null != connectionProperties["DataStore"])
				{
					MgFdoProperty dataStoreProperty = (MgFdoProperty)connectionProperties["DataStore"];

					IList dataStoreNames = dataStoreProperty.ValueEnums;
					if (null != dataStoreNames)
					{
						foreach (string dsName in dataStoreNames)
						{
							comboBoxDataStore.Items.Add(dsName);
						}
					}
					DataStoreName = dataStoreProperty.CurrentValue;
				}
				else
					DataStoreName = string.Empty;

				// The remembered-password key only has to be present; its value is not read. When
				// it is present, the stored credentials count as a completed login.
				if (null != connectionProperties[plugin.PasswordRememberedParameterKey])
				{
					if (null != connectionProperties["Username"])
						UserName = ((MgFdoProperty)connectionProperties["Username"]).CurrentValue;
					else
						UserName = string.Empty;

					if (null != connectionProperties["Password"])
						Password = ((MgFdoProperty)connectionProperties["Password"]).CurrentValue;
					else
						Password = string.Empty;

					RememberPassword = true;
					// Must follow the UserName and Password assignments, because their setters
					// clear the flag whenever the value changes.
					_bLoginSuccess = true;
				}
				else
				{
					UserName = string.Empty;
					Password = string.Empty;
					RememberPassword = false;
				}
			}
			else // Assume this is a new MapGuide FeatureSource.
			{
				// A new source gets a generated unique name built from the plug-in's prefix.
				ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
				ServiceName = string.Empty;
				DataStoreName = string.Empty;
				UserName = string.Empty;
				Password = string.Empty;
				RememberPassword = false;
			}

			EnableControls();
		}

        /// <summary>
        /// Accept trimmed result name.
        /// </summary>
		public string ConnectionName
		{
			get
			{
				// For example, "  Parcels " is returned as "Parcels". The setter stores text
				// untrimmed.
				string lret = textBoxConnectionName.Text.Trim();
				GC.KeepAlive((object)this);
				return lret;
			}
			set
			{
				textBoxConnectionName.Text = value;
				GC.KeepAlive((object)this);
			}
		}

        /// <summary>
        /// Accept trimmed result name.
        /// </summary>
		public string ServiceName
		{
			get
			{
				string lret = textBoxServiceName.Text.Trim();
				GC.KeepAlive((object)this);
				return lret;
			}
			set
			{
				textBoxServiceName.Text = value;
				GC.KeepAlive((object)this);
			}
		}

        /// <summary>
        /// Accept trimmed result name.
        /// </summary>
		public string DataStoreName
		{
			get
			{
				string lret = comboBoxDataStore.Text.Trim();
				GC.KeepAlive((object)this);
				return lret;
			}
			set
			{
				comboBoxDataStore.Text = value;
				GC.KeepAlive((object)this);
			}
		}

		public string UserName
		{
			get => _strUserName;
			set
			{
				// Assigning an equal value returns early, so the login flag survives; only a real
				// change forces a new login.
				if (!(_strUserName != value))
					return;
				_strUserName = value;
				_bLoginSuccess = false;
			}
		}

		public string Password
		{
			get => _strPassword;
			set
			{
				if (!(_strPassword != value))
					return;
				_strPassword = value;
				_bLoginSuccess = false;
			}
		}

		public bool RememberPassword
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => _bRememberPassword;
			[param: MarshalAs(UnmanagedType.U1)]
			set => _bRememberPassword = value;
		}

        public bool WindowsAuthentication
        {
			[return: MarshalAs(UnmanagedType.U1)]
			get => _bWindowsAuthentication;
			[param: MarshalAs(UnmanagedType.U1)]
			set => _bWindowsAuthentication = value;
		}
        #endregion

        #region Private and Protected Methods

		protected void EnableControls()
		{
			// Each step needs the one before it. Both names enable Login; a successful login adds
			// the combo box; a non-empty data store adds Connect. With a blank service name, all
			// three are disabled.
			this.buttonLogin.Enabled = !string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName);
			this.comboBoxDataStore.Enabled = !string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName) && this._bLoginSuccess;
			this.buttonConnect.Enabled = !string.IsNullOrEmpty(this.ConnectionName) && !string.IsNullOrEmpty(this.ServiceName) && this._bLoginSuccess && !string.IsNullOrEmpty(this.DataStoreName);
			GC.KeepAlive((object)this);
		}

		/// <summary>
		/// Does nothing without a plug-in or when the connection is already open. Otherwise it
		/// connects under a wait cursor. Success reports ConnectionName to the data-connect UI;
		/// failure pushes an error and shows the error stack dialog.
		/// </summary>
		protected void OnConnect()
		{
			if (this._plugin != null)
			{
				if (this._plugin.ConnectionState != ConnectionState.ConnectionState_Open)
				{
					ConnectionState state;
					using (new WaitCursor())
					{
						state = this._plugin.Connect();
					}
					if (state == ConnectionState.ConnectionState_Open)
						this._plugin.DataConnectUI.ConnectedToFeatureSource(this.ConnectionName);
					else
					{
						DataConnectUtils.PushError(ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
						DataConnectUtils.ShowMapErrorStackDialog(ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
					}
				}
				GC.KeepAlive((object)this);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Routes Enter by priority. An open combo drop-down gets default handling; otherwise,
			// focus in the combo triggers the data store action, then Connect is tried, then
			// Login. Returning true consumes the key.
			if (keyData == Keys.Return)
			{
				if (this.comboBoxDataStore.ContainsFocus)
				{
					if (this.comboBoxDataStore.DroppedDown)
						return base.ProcessCmdKey(ref msg, keyData);
					this.OnDataStoreEnterPress();
					return true;
				}
				if (this.buttonConnect.Enabled)
				{
					this.buttonConnect.PerformClick();
					GC.KeepAlive((object)this);
					return true;
				}
				if (this.buttonLogin.Enabled)
				{
					this.buttonLogin.Focus();
					this.buttonLogin.PerformClick();
					GC.KeepAlive((object)this);
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Editing either name invalidates the data store list and re-evaluates which steps are
		/// enabled.
		/// </summary>
		protected void Controls_TextChanged(object sender, EventArgs e)
		{
			_bDataStoresNeedUpdating = true;
			EnableControls();
		}

		protected void buttonLogin_Click(object sender, EventArgs e)
		{
			_bDataStoresNeedUpdating = true;
			SQLServerSpatialConnectionLoginForm spatialConnectionLoginForm = null;

			Hashtable override_dic = new Hashtable();
			override_dic["Service"] = ServiceName;

			// The service override supplies the current ServiceName when the dialog's credentials
			// are validated through the ValidateCredentials event.
			FdoValidateSQLServerSpatialCredentials credential = new FdoValidateSQLServerSpatialCredentials(_plugin.ProviderName,
				"Username", "Password", override_dic);

			spatialConnectionLoginForm = new SQLServerSpatialConnectionLoginForm(ConnectionName, UserName, Password, RememberPassword, WindowsAuthentication);
			spatialConnectionLoginForm.ValidateCredentials += credential.FdoValidateCredentialsEventHandler;

			// Palette auto roll-up is disabled only while the modal dialog is open, and restored
			// after it closes, whether or not the user accepted.
			PaletteSetAutoRollUpHelper.Disable();

			if(spatialConnectionLoginForm.ShowDialog(this) == DialogResult.OK)
			{
				UserName = spatialConnectionLoginForm.UserName;
				Password = spatialConnectionLoginForm.Password;
				RememberPassword = spatialConnectionLoginForm.RememberPassword;
				WindowsAuthentication = spatialConnectionLoginForm.WindowsAuthentication;
				// Set after the property assignments, whose setters would otherwise clear it.
				_bLoginSuccess = true;
			}

			PaletteSetAutoRollUpHelper.Restore();

			if (spatialConnectionLoginForm != null)
				((IDisposable)spatialConnectionLoginForm).Dispose();
			EnableControls();

			if (_bLoginSuccess)
			{
				// After a successful login, focus moves to the next control in tab order after the
				// Login button.
				Control nextControl = GetNextControl(buttonLogin, true);
				if (nextControl != null)
					nextControl.Focus();
			}
			GC.KeepAlive((object)this);
		}

		protected void buttonConnect_Click(object sender, EventArgs e)
		{
			OnConnect();
		}

		protected void comboBoxDataStore_DropDown(object sender, EventArgs e)
		{
			RestoreDataStore();
		}

		protected void comboBoxDataStore_TextChanged(object sender, EventArgs e)
		{
			EnableControls();
		}

		protected void comboBoxDataStore_Validating(object sender, CancelEventArgs e)
		{
			// Never cancels, so focus can leave the combo box whatever text it holds.
			e.Cancel = false;
			GC.KeepAlive((object)this);
		}

		protected void comboBoxDataStore_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Matches only when the selected item is the very string instance held in
			// _strCreateNewDataStoreItem; an equal string from elsewhere does not match.
			if ((object)_strCreateNewDataStoreItem == comboBoxDataStore.SelectedItem)
				OnCreateNewDataStoreSelected();
		}
        #endregion

        #region Clean Up Methods
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
				}
				finally
				{
					// Runs in finally so the base cleanup happens even if disposing the designer
					// components throws.
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
        #endregion
    }
}
