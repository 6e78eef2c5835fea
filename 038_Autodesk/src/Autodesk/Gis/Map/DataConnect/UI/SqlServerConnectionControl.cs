/*
 * Implements a WinForms control where the user enters a connection name and a service name, logs
 * in, picks a data store and then connects through an IDataConnectPlugin. SetPlugin has to run
 * before login or connect. It fills the fields from the plugin's existing connection properties,
 * or from a generated name and blanks, and then computes which buttons are enabled. Credentials
 * are kept in fields rather than controls, and a login-success flag gates the later steps. Text
 * edits and a login re-run EnableControls. The Enter key is routed to the data store handler, to
 * Connect or to Login, depending on focus and on which buttons are enabled.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class SqlServerConnectionControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Null until SetPlugin is called; OnConnect checks it for null before use.
		/// </summary>
		protected IDataConnectPlugin _plugin;
		protected bool _bDataStoresNeedUpdating;
		protected string _strUserName;
		protected string _strPassword;
		protected bool _bRememberPassword;
		/// <summary>
		/// True only after the login dialog returns OK or when loaded properties carry the
		/// remembered-password flag. It is cleared by SetPlugin and by any actual change to
		/// UserName or Password.
		/// </summary>
		protected bool _bLoginSuccess;
		/// <summary>
		/// Localized text of the combo's create-new entry, matched by reference in
		/// SelectionChangeCommitted.
		/// </summary>
		protected string _strCreateNewDataStoreItem;

        public SqlServerConnectionControl()
		{
			_plugin = null;
			_bDataStoresNeedUpdating = true;
			_strUserName = System.String.Empty;
			_strPassword = System.String.Empty;
			_bRememberPassword = false;
			_bLoginSuccess = false;

			try
			{
				InitializeComponent();

				_strCreateNewDataStoreItem = UIRes.ResourceMgr.Instance.GetString( "Rdbms.Connect.DataStore.ComboBox.New" );

				// Wire validation events

				textBoxConnectionName.TextChanged += new System.EventHandler(this.Controls_TextChanged);
				// Both text boxes share one handler, which marks the data store list as stale and
				// recomputes enablement.
				textBoxServiceName.TextChanged += new System.EventHandler(this.Controls_TextChanged);

				comboBoxDataStore.TextChanged += new System.EventHandler(this.comboBoxDataStore_TextChanged);
				comboBoxDataStore.Validating += new CancelEventHandler(this.comboBoxDataStore_Validating);
				comboBoxDataStore.SelectionChangeCommitted += new System.EventHandler(this.comboBoxDataStore_SelectionChangeCommitted);
			}
			catch
			{
				// If initialization throws, the base control is disposed before the exception is
				// rethrown, so the partly built control releases its resources.
				base.Dispose( true );

				throw;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				if( disposing )
				{
					// InitializeComponent never assigns components, so this check is what keeps
					// Dispose from dereferencing null.
					if (components != null) 
					{
						components.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose( disposing );
			}
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlServerConnectionControl));
            this.buttonConnect = new System.Windows.Forms.Button();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxServiceName = new System.Windows.Forms.TextBox();
            this.labelServiceNameName = new System.Windows.Forms.Label();
            this.comboBoxDataStore = new System.Windows.Forms.ComboBox();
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
            this.comboBoxDataStore.Name = "comboBoxDataStore";
            this.comboBoxDataStore.DropDown += new System.EventHandler(this.comboBoxDataStore_DropDown);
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
            // SqlServerConnectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.labelDataStore);
            this.Controls.Add(this.comboBoxDataStore);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Controls.Add(this.textBoxServiceName);
            this.Controls.Add(this.labelServiceNameName);
            this.Name = "SqlServerConnectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		// Public Methods

		public void SetPlugin(IDataConnectPlugin plugin)
		{
			if (null == plugin)
			{
				throw new System.ArgumentNullException();
			}

			_plugin = plugin;
			_bLoginSuccess = false;

			// Determine if the plugin is for a new connection or a modify

			if (false == System.String.IsNullOrEmpty( plugin.FeatureSourceName ) )
			{
				// We have a feature source, probably from modifying a connection

				IDictionary connProperties = plugin.ConnectionProperties;

				// The UI from our modify will lack the first connection name and the Alias
				ConnectionName = plugin.FeatureSourceName;
				// Every property is optional; when a key is absent the field falls back to an
				// empty string.
				if (connProperties["Service"] != null)
					ServiceName = ((MgFdoProperty)connProperties["Service"]).CurrentValue;
				else
					ServiceName = System.String.Empty;
					
				// Fill the combo with values
				comboBoxDataStore.Items.Clear();
				// The combo is refilled from the property's enumerated values, and then its text
				// is set to the current value, which need not be one of them.
				if (connProperties["DataStore"] != null)
				{
					MgFdoProperty datastore = (MgFdoProperty) connProperties["DataStore"];
					IList values = datastore.ValueEnums;
					if( values != null )
					{
						foreach (string value in values)
						{
							comboBoxDataStore.Items.Add(value);
						}
					}

					DataStoreName = datastore.CurrentValue;
				}
				else
					DataStoreName = System.String.Empty;

				// Determine if we want to Remember the password, stored in Etc. If we do then
				// get the Username and Password from that same stored location, otherwise we
				// don't have to pass back a username or password so there is no need to
				// retrieve them.
				if (connProperties[plugin.PasswordRememberedParameterKey] != null) // remember password flag still there
				{
					// Note that the Username and Password may be null for an anonymous login
					if (connProperties["Username"] != null)
					{
						UserName = ((MgFdoProperty)connProperties["Username"]).CurrentValue;
					}
					else
						UserName = System.String.Empty;
					if (connProperties["Password"] != null)
						Password = ((MgFdoProperty)connProperties["Password"]).CurrentValue;
					else
						Password = System.String.Empty;

					// RememberPassword and the success flag are set after the UserName and
					// Password setters, because those setters reset _bLoginSuccess whenever the
					// value changes.
					RememberPassword = true;

					// By virtue of having a Remember password in the connection properties,
					// we know that a login has succeeded.
					_bLoginSuccess = true;
				}
				else
				{
					// Without the remembered flag, the stored credentials are ignored and the user
					// has to log in again.
					UserName = System.String.Empty;
					Password = System.String.Empty;
					RememberPassword = false;
				}
			}
			else
			{
				// We don't have a feature source, probably from adding a connection.

				// The connection name is a brand new ConnectionName
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
				ServiceName = System.String.Empty;
				DataStoreName = System.String.Empty;
				UserName = System.String.Empty;
				Password = System.String.Empty;
				RememberPassword = false;
			}

			// Setting the text boxes already fires TextChanged, but the credentials and the login
			// flag do not, so the final enabled state is computed here.
			EnableControls();
		}

        // Public Properties

		public string ConnectionName
		{
			set { textBoxConnectionName.Text = value; }

			// The getters trim, so whitespace-only input counts as empty; for example, "  " yields
			// "" and keeps Login disabled.
			get { return textBoxConnectionName.Text.Trim(); }
		}

        public string ServiceName
		{
			set { textBoxServiceName.Text = value; }

			get { return textBoxServiceName.Text.Trim(); }
		}

		public string DataStoreName
		{
			set { comboBoxDataStore.Text = value; }

			get { return comboBoxDataStore.Text.Trim(); }
		}

		public string UserName
		{
			set
			{
				// Only a real change invalidates the login; assigning the same string leaves
				// _bLoginSuccess as it was.
				if (_strUserName != value)
				{
					_strUserName = value;

					_bLoginSuccess = false;
				}
			}

			get { return _strUserName; }
		}

		public string Password
		{
			set
			{
				if (_strPassword != value)
				{
					_strPassword = value;

					_bLoginSuccess = false;
				}
			}

			get { return _strPassword; }
		}

		public bool RememberPassword
		{
			// Marshals the bool as a single byte for interop callers.
			[param:MarshalAs(UnmanagedType.U1)]
			set { _bRememberPassword = value; }

			[return:MarshalAs(UnmanagedType.U1)]
			get { return _bRememberPassword; }
		}

		// Protected Methods

		protected void EnableControls()
		{
			// Enablement is a chain. Login needs both names, the combo additionally needs a
			// successful login, and Connect additionally needs a non-empty data store. For
			// example, with both names filled but no login, only Login is enabled.
			buttonLogin.Enabled = (!System.String.IsNullOrEmpty(ConnectionName) && !System.String.IsNullOrEmpty(ServiceName));

			comboBoxDataStore.Enabled = (!System.String.IsNullOrEmpty(ConnectionName) && !System.String.IsNullOrEmpty(ServiceName) && _bLoginSuccess);

			buttonConnect.Enabled = (!System.String.IsNullOrEmpty(ConnectionName) && !System.String.IsNullOrEmpty(ServiceName) && _bLoginSuccess && !System.String.IsNullOrEmpty(DataStoreName));
		}

		protected void OnConnect()
		{
            IDataConnectPlugin plugin = _plugin;

			if (null != plugin)
			{
				// An already open connection makes this a no-op.
				if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open != plugin.ConnectionState)
				{
					OSGeo.FDO.Connections.ConnectionState connState = OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open;

					using (WaitCursor wait = new WaitCursor())
					{
						// The wait cursor object is disposed as soon as Connect returns, before
						// any error dialog appears.
						connState = _plugin.Connect();
					}

					if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open == connState)
					{
						// Save the connection name so it can be used at load time
						// within the connection properties.
						_plugin.DataConnectUI.ConnectedToFeatureSource( ConnectionName );
					}
					else
					{
						// A failure message is pushed onto the error stack, which is then shown
						// with the palette set name string.
						DataConnectUtils.PushError( UIRes.ResourceMgr.Instance.GetString( "Connection.Error.FailedToConnect" ) );
						DataConnectUtils.ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString( "AcMapDataConnectUI.PaletteSet.Name"));
					}
				}
			}
		}

		[return:MarshalAs(UnmanagedType.U1)]
		protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
		{
			// Enter priority works as follows. With the data store combo focused and its list
			// closed, OnDataStoreEnterPress runs. Otherwise Connect is clicked if it is enabled,
			// else Login. Returning true consumes the key. With the list open, the key falls
			// through to the base method.
			if (Keys.Enter == keyData)
			{
				if (comboBoxDataStore.ContainsFocus)
				{
					if (false == comboBoxDataStore.DroppedDown)
					{
						OnDataStoreEnterPress();
						return true;
					}
				}
				else if (buttonConnect.Enabled)
				{
					buttonConnect.PerformClick();
					return true;
				}
				else if (buttonLogin.Enabled)
				{
					buttonLogin.Focus();
					buttonLogin.PerformClick();
					return true;
				}
			}

			return base.ProcessCmdKey( ref msg, keyData );
		}

		protected void Controls_TextChanged(object sender, System.EventArgs e)
		{
			_bDataStoresNeedUpdating = true;

			EnableControls();
		}

		protected void buttonLogin_Click(object sender, System.EventArgs e)
		{
			// The service name is passed to the credential validator, which checks the dialog's
			// input using the "Username" and "Password" property names.
			Hashtable providerData = new Hashtable();
			providerData["Service"] = ServiceName;

			Autodesk.Gis.Map.UI.FdoValidateCredentials fdoCredentials =
				new Autodesk.Gis.Map.UI.FdoValidateCredentials(_plugin.ProviderName, "Username", "Password", providerData);

			using (Autodesk.Gis.Map.UI.ConnectionLoginForm dlgLogin = new Autodesk.Gis.Map.UI.ConnectionLoginForm(ConnectionName, UserName, Password, RememberPassword))
			{
				dlgLogin.ValidateCredentials += new Autodesk.Gis.Map.UI.ConnectionLoginForm.ValidateCredentialsEventHandler(fdoCredentials.FdoValidateCredentialsEventHandler);

				// Palette auto roll-up is suspended while the modal login dialog is shown, then
				// restored.
				PaletteSetAutoRollUpHelper.Disable();

				if (DialogResult.OK == dlgLogin.ShowDialog(this))
				{
					// The credential setters may clear _bLoginSuccess, so the flag is set true
					// last. On Cancel, the earlier state is kept.
					UserName = dlgLogin.UserName;
					Password = dlgLogin.Password;
					RememberPassword = dlgLogin.RememberPassword;
					_bLoginSuccess = true;
				}

				PaletteSetAutoRollUpHelper.Restore();
			}

			EnableControls();

			if (_bLoginSuccess)
			{
				// After a successful login, focus moves forward in tab order to the control after
				// the login button.
				Control nextControl = GetNextControl(buttonLogin, true);

				if (null != nextControl)
				{
					nextControl.Focus();
				}
			}
		}

		protected void buttonConnect_Click(object sender, System.EventArgs e)
		{
			OnConnect();
		}

		protected void comboBoxDataStore_DropDown(object sender, System.EventArgs e)
		{
			// Opening the drop-down calls RestoreDataStore before the list is shown.
			RestoreDataStore();
		}

		protected void comboBoxDataStore_TextChanged(object sender, System.EventArgs e)
		{
			EnableControls();
		}

		protected void comboBoxDataStore_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validation never cancels, so focus can leave the combo whatever text it holds.
			e.Cancel = false;
		}

		protected void comboBoxDataStore_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// The cast to object makes this a reference comparison. It matches only the exact
			// string instance held in _strCreateNewDataStoreItem, not an equal string loaded from
			// the data store values.
			if ((object) _strCreateNewDataStoreItem == comboBoxDataStore.SelectedItem)
			{
				OnCreateNewDataStoreSelected();
			}
		}

        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxServiceName;
        private System.Windows.Forms.Label labelServiceNameName;
        private System.Windows.Forms.ComboBox comboBoxDataStore;
        private System.Windows.Forms.Label labelDataStore;
        private System.Windows.Forms.Button buttonLogin;
        /// <summary>
        /// Disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
	}
}
