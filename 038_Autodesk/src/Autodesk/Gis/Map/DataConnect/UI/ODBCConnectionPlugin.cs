/*
 * Connects an ODBC data source through a lazily created connection control that holds all editable
 * state. Until PluginControl is first read, every getter returns an empty value or an empty
 * dictionary and every setter is ignored, so the control must be fetched before values are loaded
 * into it. ConnectionParameters maps the control's two source modes (a full connection string, or
 * a DSN with user name and password) to and from a case-insensitive dictionary of named
 * parameters. Whether the password is remembered is carried by an extra dictionary entry rather
 * than by the password value itself.
 */
using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// This is the odbc connection pluging tied to AcMap
    /// </summary>
    public class ODBCConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// odbc connection control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        /// <summary>
        /// odbc default connection prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "ODBC";
        /// <summary>
        /// odbc parameter connectionString
        /// </summary>
        protected static string k_strParamConnectionString = "ConnectionString";
        /// <summary>
        /// odbc parameter DataSourceName
        /// </summary>
        protected static string k_strParamDataSourceName = "DataSourceName";
        /// <summary>
        /// odbc parameter UserId
        /// </summary>
        protected static string k_strParamUserId = "UserId";
        /// <summary>
        /// odbc parameter Password
        /// </summary>
        protected static string k_strParamPassword = "Password";
        /// <summary>
        /// odbc parameter GenerateDefaultGeometryProperty
        /// </summary>
        protected static string k_strParamGenerateDefaultGeometryProperty = "GenerateDefaultGeometryProperty";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ODBCConnectionPlugin()
		{
			try
			{
                _pControl = null;
     		}
			catch
			{
				// If construction fails, the base resources are released before the original
				// exception is rethrown with its stack trace intact.
				Dispose(true);
                throw;
   			}
        }

        private void m_Dispose()
        {
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // True when called from Dispose(); false from the finalizer, where only the base class
            // cleanup runs.
            if (disposing)
            {
                try
                {
                    // The finally block ensures base.Dispose(true) still runs even if this local
                    // cleanup throws.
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
        /// PluginControl
        /// </summary>
        public override System.Windows.Forms.Control PluginControl
		{
			get
			{
                System.Windows.Forms.Control pControl;

				// Created on first read and then reused, so text typed into the control survives
				// repeated reads of this property.
				if (null == _pControl)
                    _pControl = new ODBCConnectionControl();
                pControl = _pControl;
				return pControl;
            }
        }

        /// <summary>
        /// ConnectionName
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                string oConnectionName;
                // The as cast yields null while the control has not been created yet, which makes
                // the getter return an empty string.
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                // Keeps this object reachable until this point, so the finalizer cannot run while
                // the call is still in progress.
                GC.KeepAlive(this);
                return oConnectionName;
            }
            set
            {
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                // With no control yet, the assigned name is silently dropped.
                if (_pTypedControl != null)
                    _pTypedControl.ConnectionName = value;
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// ConnectionParameters
        /// </summary>
        public override System.Collections.IDictionary ConnectionParameters
        {
            get
            {
                string strPropName;
                // Keys compare ignoring case, so "connectionstring" and "ConnectionString" address
                // the same entry.
                System.Collections.IDictionary pipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                if (_pTypedControl != null)
                {
                    // Both modes write all four keys and blank the ones they do not use. For
                    // example, in Connection mode with string S the result is ConnectionString=S,
                    // DataSourceName="", UserId="", Password="". If SourceType matches neither
                    // mode, only the geometry flag and the remember-password handling below are
                    // applied.
                    if (ODBCConnectionControl.OdbcSourceType.Connection == _pTypedControl.SourceType)
                    {
                        strPropName = k_strParamConnectionString;
                        pipnv[strPropName] = (System.Object)_pTypedControl.SourceConnection;
                        pipnv[k_strParamDataSourceName] = (System.Object)string.Empty;
                        pipnv[k_strParamUserId] = (System.Object)string.Empty;
                        pipnv[k_strParamPassword] = (System.Object)string.Empty;
                    }
                    else if (ODBCConnectionControl.OdbcSourceType.DSN == _pTypedControl.SourceType)
                    {
                        pipnv[k_strParamConnectionString] = (System.Object)string.Empty;
                        pipnv[k_strParamDataSourceName] = (System.Object)_pTypedControl.SourceDSN;
                        pipnv[k_strParamUserId] = (System.Object)_pTypedControl.UserName;
                        pipnv[k_strParamPassword] = (System.Object)_pTypedControl.Password;
                    }
                    // Can't remap geometry using UI for ODBC (because we can't get schemas yet)
                    pipnv[k_strParamGenerateDefaultGeometryProperty] = (System.Object)"false";
                    // The value stored under PasswordRememberedParameterKey is the parameter name
                    // "Password", not the password itself; it tells the consumer which key holds
                    // the password to keep.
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
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                // A null dictionary or a missing control leaves the control untouched.
                if (value != null && null != _pTypedControl)
                {
                    // Test if we set the connection name instead of the data source name
                    if (string.IsNullOrEmpty((value[k_strParamConnectionString]).ToString()))
                    {
                        // This branch is taken when ConnectionString is empty. The DataSourceName
                        // and UserId keys must be present, because a missing Hashtable key returns
                        // null and calling ToString on it throws.
                        _pTypedControl.SourceDSN = (value[k_strParamDataSourceName]).ToString();
                        _pTypedControl.UserName = (value[k_strParamUserId]).ToString();
                        // RememberPassword is only ever switched on here, never off, and the
                        // password is copied only when its key exists.
                        if (value.Contains(PasswordRememberedParameterKey))
                        {
                            _pTypedControl.RememberPassword = true;
                            if (value.Contains(k_strParamPassword))
                                _pTypedControl.Password = (value[k_strParamPassword]).ToString();
                        }
                    }
                    else
                    {
                        // A non-empty connection string takes this branch; the DSN, user name and
                        // password already in the control are left unchanged.
                        _pTypedControl.SourceConnection = (value[k_strParamConnectionString]).ToString();
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// DefaultConnectionNamePrefix
        /// </summary>
        public override string DefaultConnectionNamePrefix
        {
            get
            {
                // The connection name prefix is always "ODBC".
                return k_strDefaultConnPreName;
            }
        }
        /// <summary>
        /// DataSourceName
        /// </summary>
        public string DataSourceName
        {
            get
            {
                string strOutputClass;
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                if (_pTypedControl != null)
                {
                    // The getter reports whichever source the current mode uses: the full
                    // connection string in Connection mode, otherwise the DSN.
                    if (ODBCConnectionControl.OdbcSourceType.Connection == _pTypedControl.SourceType)
                        strOutputClass = _pTypedControl.SourceConnection;
                    else
                        strOutputClass = _pTypedControl.SourceDSN;
                }
                else
                    strOutputClass = string.Empty;
                GC.KeepAlive(this);
                return strOutputClass;
            }
            set
            {
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                if (_pTypedControl != null)
                {
                    // The setter writes into the field that the current mode selects and does not
                    // change the mode itself.
                    if (ODBCConnectionControl.OdbcSourceType.Connection == _pTypedControl.SourceType)
                        _pTypedControl.SourceConnection = value;
                    else
                        _pTypedControl.SourceDSN = value;
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// PasswordParameterKey
        /// The name  of the parameter.  This will be either Password,
        /// or an empty string if one wishes to indicate no password.
        /// </summary>
        public override string PasswordParameterKey
        {
            get
            {
                // This is the same key that ConnectionParameters uses for the password entry, so a
                // consumer can look the password up through it.
                return k_strParamPassword;
            }
        }

        /// <summary>
        /// ProviderName
        /// The name of the Autodesk_FDO provider being used with this plugin (with its version number)
        /// </summary>
        public override string ProviderName
        {
            get
            {
                // The provider name includes its version suffix.
                return "OSGeo.ODBC.4.2";
            }
        }

        /// <summary>
        /// Configuration
        /// </summary>
        public override string Configuration
        {
            get
            {
                string oConfiguration;
                ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

                // The configuration comes straight from the control, or is empty before the
                // control exists.
                if (_pTypedControl != null)
                    oConfiguration = _pTypedControl.Configuration;
                else
                    oConfiguration = string.Empty;
                GC.KeepAlive(this);
                return oConfiguration;
            }
        }

        /// <summary>
        /// PluginNoteStateChanged
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            ODBCConnectionControl _pTypedControl = _pControl as ODBCConnectionControl;

            // Hands this plugin to the control so the control can call back into it; does nothing
            // before PluginControl has been read.
            if (null != _pTypedControl)
                _pTypedControl.SetPlugin(this);
        }
    }
}
