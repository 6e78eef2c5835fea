using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Class to display SDF File connection Win UI
    /// </summary>
    public class SDFConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// Connection name prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "SDF";
        /// <summary>
        /// connection control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SDFConnectionPlugin()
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
					_pControl = new SDFConnectionControl();
				pControl = _pControl;
				return pControl;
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
				// Keys compare case-insensitively.
				System.Collections.IDictionary ipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
                string sFileName = SourceFileName;

				// File is always written, empty when no control exists yet.
				ipnv["File"] = sFileName;

                GC.KeepAlive(this);
                return ipnv;
            }
			set
			{
				if (value != null)
				{
					// Read before the control check, so a missing File key throws even when there
					// is no control to fill.
					string sFileName = (value["File"]).ToString();
					SDFConnectionControl pTypedControl = _pControl as SDFConnectionControl;

                    if (null != pTypedControl)
						pTypedControl.SourceFileName = sFileName;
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
                SDFConnectionControl _pTypedControl = _pControl as SDFConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                GC.KeepAlive(this);
                return oConnectionName;
            }
            set
            {
                SDFConnectionControl _pTypedControl = _pControl as SDFConnectionControl;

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
                return "OSGeo.SDF.4.2";
            }
        }

        /// <summary>
        /// PluginNoteStateChanged
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            SDFConnectionControl _pTypedControl = _pControl as SDFConnectionControl;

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
                SDFConnectionControl _pTypedControl = _pControl as SDFConnectionControl;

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
                SDFConnectionControl _pTypedControl = _pControl as SDFConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.SourceFileName = value;
                GC.KeepAlive(this);
            }
        }
    }
}
