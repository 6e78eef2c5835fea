using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Class to display SQLite File connection Win UI
    /// </summary>
    public class SQLiteConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// Connection name prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "SQLite";
        /// <summary>
        /// connection control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SQLiteConnectionPlugin()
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
					_pControl = new SQLiteConnectionControl();
				pControl = _pControl;
				return pControl;
			}
		}

        /// <summary>
        /// The parameters to set in the connection object to connect
        /// to the datastore used (i.e. Filename paramter for an
        /// SQLite data store)
        /// </summary>
        public override System.Collections.IDictionary ConnectionParameters
		{
			get
			{
				// Keys compare case-insensitively.
				System.Collections.IDictionary ipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
				string sFileName = SourceFileName;
				string sUseFdoMetadata;
				// The provider receives the flag as the text "true" or "false"; without a control
				// it is "false".
				if (UseFdoMetadata)
					sUseFdoMetadata = "true";
				else
					sUseFdoMetadata = "false";

                ipnv["File"] = sFileName;
				ipnv["UseFdoMetadata"] = sUseFdoMetadata;

                GC.KeepAlive(this);
                return ipnv;
            }
			set
			{
				if (value != null)
				{
					// Read before the control check, so a missing File key throws.
					string sFileName = (value["File"]).ToString();
					SQLiteConnectionControl pTypedControl = _pControl as SQLiteConnectionControl;

                    if (null != pTypedControl)
						pTypedControl.SourceFileName = sFileName;
                    if (null != pTypedControl && value.Contains("UseFdoMetadata") && null != value["UseFdoMetadata"])
                        pTypedControl.UseFdoMetadata = string.Equals(value["UseFdoMetadata"].ToString(), "true", StringComparison.OrdinalIgnoreCase);
                    GC.KeepAlive(this);
                }
                GC.KeepAlive(this);
            }
		}

        /// <summary>
        /// ConnectionName of the value being modified
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                string oConnectionName;
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                GC.KeepAlive(this);
                return oConnectionName;
            }
            set
            {
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.ConnectionName = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Prefix that should be used in the default connection name
        /// </summary>
        public override string DefaultConnectionNamePrefix
        {
            get
            {
                return k_strDefaultConnPreName;
            }
        }

        /// <summary>
        /// The name of the FDO provider being used with this plugin (with its version number)
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return "OSGeo.SQLite.4.2";
            }
        }

        /// <summary>
        /// PluginNoteStateChanged
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

            if (null != _pTypedControl)
                _pTypedControl.SetPlugin(this);
        }

        /// <summary>
        /// SourceFileName
        /// </summary>
        public string SourceFileName
        {
            get
            {
                string oSourceFileName;
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                if (_pTypedControl != null)
                    oSourceFileName = _pTypedControl.SourceFileName;
                else
                    oSourceFileName = string.Empty;
                GC.KeepAlive(this);
                return oSourceFileName;
            }
            set
            {
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.SourceFileName = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// UseFdoMetadata
        /// </summary>
        public bool UseFdoMetadata
        {
            get
            {
                bool oOutput;
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                // Defaults to false until the control exists, matching the "false" parameter
                // value.
                if (_pTypedControl != null)
                    oOutput = _pTypedControl.UseFdoMetadata;
                else
                    oOutput = false;
                GC.KeepAlive(this);
                return oOutput;
        }
            set
            {
                SQLiteConnectionControl _pTypedControl = _pControl as SQLiteConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.UseFdoMetadata = value;
                GC.KeepAlive(this);
            }
        }
    }
}
