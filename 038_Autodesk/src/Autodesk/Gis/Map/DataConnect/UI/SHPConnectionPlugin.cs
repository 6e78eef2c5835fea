using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Class to display SHP File connection Win UI
    /// </summary>
    public class SHPConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// SHP default connection prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "SHP";
        /// <summary>
        /// control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SHPConnectionPlugin()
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
        /// Dispose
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
					_pControl = new SHPConnectionControl();
				pControl = _pControl;
				return pControl;
            }
        }

        /// <summary>
        /// The parameters to set in the connection object to connect
        /// to the datastore used (i.e. Filename paramter for an
        /// SHP data store)
        /// </summary>
        public override System.Collections.IDictionary ConnectionParameters
        {
            get
            {
                string fileName;

                // Keys compare case-insensitively.
                System.Collections.IDictionary ipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
				fileName = SourceFileName;
                // SourceFileName returns empty rather than null without a control, so
                // DefaultFileLocation is always written.
                if (fileName != null)
                    ipnv["DefaultFileLocation"] = fileName;
                GC.KeepAlive(this);
                return ipnv;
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
                SHPConnectionControl _pTypedControl = _pControl as SHPConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                GC.KeepAlive(this);
                return oConnectionName;
            }
            set
            {
                SHPConnectionControl _pTypedControl = _pControl as SHPConnectionControl;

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
                return "OSGeo.SHP.4.2";
            }
        }

        /// <summary>
        /// PluginNoteStateChanged
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            SHPConnectionControl _pTypedControl = _pControl as SHPConnectionControl;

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
                SHPConnectionControl _pTypedControl = _pControl as SHPConnectionControl;

                // Falls back to an empty string until the control exists.
                if (_pTypedControl != null)
                    oSourceFileName = _pTypedControl.SourceFileName;
                else
                    oSourceFileName = string.Empty;
                GC.KeepAlive(this);
                return oSourceFileName;
            }
            set
            {
                SHPConnectionControl _pTypedControl = _pControl as SHPConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.SourceFileName = value;
                GC.KeepAlive(this);
            }
        }
    }
}
