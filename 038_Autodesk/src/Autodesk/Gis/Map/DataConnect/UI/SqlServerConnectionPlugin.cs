using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Class to display SqlServer connection Win UI
    /// </summary>
    public class SqlServerConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// Connection control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        /// <summary>
        /// SqlServer default connection prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "SqlServer";

        /// <summary>
        /// SqlServer constant
        /// </summary>
        protected static string k_strParamService = "Service";

        /// <summary>
        /// SqlServer constant
        /// </summary>
        protected static string k_strParamDatastore = "DataStore";

        /// <summary>
        /// SqlServer constant
        /// </summary>
        protected static string k_strParamUsername = "Username";

        /// <summary>
        /// SqlServer constant
        /// </summary>
        protected static string k_strParamPassword = "Password";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SqlServerConnectionPlugin()
		{
			// The body only nulls a field; the catch path disposes and rethrows the original
			// exception.
			try
			{
				_pControl = null;
			}
			catch
			{
				Dispose(true);
				throw;
  			}
		}

        private void m_Dispose()
        {
        }

        /// <summary>
        /// dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call runs the local cleanup; the base class always gets the
            // matching call.
            if (disposing)
            {
                try
                {
                    m_Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

		/// <summary>        
        /// Returns the UI control for this plugin.        
        /// The Connection dialog will add this control automatically.
        /// </summary>
        public override System.Windows.Forms.Control PluginControl
		{
			get
			{
				System.Windows.Forms.Control pControl;

				// Created lazily on first request and reused; other members see null until then.
				if (null == _pControl)
					_pControl = new SqlServerConnectionControl();
				pControl = _pControl;
				return pControl;
			}
		}
		/// <summary>
		/// Determines whether the provider being used with this plugin requires a two-stage connect
		/// </summary>
		public override bool TwoStageConnect
		{
			get
			{
				// Always true, so the dialog also asks for ConnectionParametersStageTwo after the
				// first connect.
				return true; 
			}
		}

		/// <summary>
		/// The name of the Autodesk_FDO provider being used with this plugin (with its version number)
		/// </summary>
		public override string ProviderName
		{
			get
			{
				return "Autodesk.SqlServer.4.2";
			}
		}

        /// <summary>
        /// The parameters to set in the connection object to connect
        /// to the datastore used (i.e. Filename paramter for an
        /// SDF data store)
        /// </summary>
        public override System.Collections.IDictionary ConnectionParameters
        {
            get
            {
                string strPropName;
                // Keys compare case-insensitively.
                System.Collections.IDictionary pipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
                SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

                if (_pTypedControl != null)
                {
                    strPropName = k_strParamService;
                    pipnv[strPropName] = (System.Object)_pTypedControl.ServiceName;
                    strPropName = k_strParamUsername;
                    pipnv[strPropName] = (System.Object)_pTypedControl.UserName;
                    strPropName = k_strParamPassword;
                    pipnv[strPropName] = (System.Object)_pTypedControl.Password;
                    // DataStore isn't needed for connecting, but will be used to retreive the correct
                    // file name when searching the repository
                    pipnv[k_strParamDatastore] = (System.Object)string.Empty;
                    // The remembered-password entry names the password parameter; leaving it out
                    // tells the setter not to restore the password.
                    if (_pTypedControl.RememberPassword)
                    {
                        string strPropPassword;
                        strPropPassword = k_strParamPassword;
                        pipnv[PasswordRememberedParameterKey] = (System.Object)strPropPassword;
                    }
                    else
                    {
                        // If the user doesn't want to remember the password,
                        // we want to explicitly delete it
                        pipnv.Remove(PasswordRememberedParameterKey);
                    }
                }
                GC.KeepAlive(this);
                return pipnv;
            }
            set
            {
                SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

                if (value != null && null != _pTypedControl)
                {
                    // Service and Username must be present; a missing key gives null and ToString
                    // throws.
                    _pTypedControl.ServiceName = (value[k_strParamService]).ToString();
                    _pTypedControl.UserName = (value[k_strParamUsername]).ToString();
                    if (value.Contains(PasswordRememberedParameterKey))
                    {
                        // RememberPassword is only ever turned on here, never cleared.
                        _pTypedControl.RememberPassword = true;
                        if (value.Contains(k_strParamPassword))
                            _pTypedControl.Password = (value[k_strParamPassword]).ToString();
                    }
                }
                GC.KeepAlive(this);
            }
        }
		/// <summary>
		/// The parameters to set in the connection object to connect
		/// to the datastore used for the 2nd stage (i.e. ConfigurationFile)
		/// </summary>
		public override System.Collections.IDictionary ConnectionParametersStageTwo
		{
			get
			{
                string strPropName;
                // Starts from the stage-one set, replacing its empty DataStore with the control's
                // value.
                System.Collections.IDictionary pipnv = ConnectionParameters;
                SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

                if (_pTypedControl != null)
                {
                    strPropName = k_strParamDatastore;
                    pipnv[strPropName] = (System.Object)_pTypedControl.DataStoreName;
                }
                GC.KeepAlive(this);
                return pipnv;
            }
            set
            {
                SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

                if (value != null && null != _pTypedControl)
                {
                    // Restores the stage-one fields first, then DataStore, which must be present
                    // in the dictionary.
                    ConnectionParameters = value; // This is in case the providers first and second stage aren't separate
                    _pTypedControl.DataStoreName = (value[k_strParamDatastore]).ToString();
                }
                GC.KeepAlive(this);
            }
		}

		/// <summary>
		/// The name of this connection
		/// </summary>
		public override string ConnectionName
		{
			get
			{
                string oConnectionName;
                SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                GC.KeepAlive(this);
                return oConnectionName;
            }
			set
			{
				SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

				if (_pTypedControl != null)
					_pTypedControl.ConnectionName = value;
                GC.KeepAlive(this);
            }
		}

		/// <summary>
		/// The name to use as the start of default connection name for a connection created
		/// from this plugin
		/// </summary>
		public override string DefaultConnectionNamePrefix
		{
			get
			{
				return k_strDefaultConnPreName;
			}
		}

		/// <summary>
		/// The name  of the parameter.  This will be either Password,
		/// or an empty string if one wishes to indicate no password.
		/// </summary>
		public override string PasswordParameterKey
		{
			get
			{
				return k_strParamPassword;
			}
		}

		/// <summary>
		/// PluginNoteStateChanged
		/// </summary>
		public override void PluginNoteStateChanged()
		{
			SqlServerConnectionControl _pTypedControl = _pControl as SqlServerConnectionControl;

			if (null != _pTypedControl)
				_pTypedControl.SetPlugin(this);
		}

    }
}
