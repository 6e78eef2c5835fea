using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Class to display Raster File Provider connection Win UI
    /// </summary>
    public class RFPConnectionPlugin : BaseDataConnectPlugin
	{
        #region Protected members
        /// <summary>
        /// control
        /// </summary>
        protected System.Windows.Forms.Control _pControl;
        /// <summary>
        /// RFP default connection prefix
        /// </summary>
        protected static string k_strDefaultConnPreName = "Raster";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public RFPConnectionPlugin()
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
					_pControl = new RFPConnectionControl();
				pControl = _pControl;
				return pControl;
			}
		}

		/// <summary>
		/// The name of the FDO provider being used with this plugin (with its version number)
		/// </summary>
		public override string ProviderName
		{
			get
			{
				return "Autodesk.Raster.4.2";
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
                string sourceFileName;

				// Keys compare case-insensitively.
				System.Collections.IDictionary ipnv = new System.Collections.Hashtable(System.StringComparer.CurrentCultureIgnoreCase);
                sourceFileName = this.SourceFileName;
                // SourceFileName returns empty rather than null without a control, so the key is
                // written even then, with an empty value.
                if (sourceFileName != null)
                    ipnv["DefaultRasterFileLocation"] = sourceFileName;
                GC.KeepAlive(this);
				return ipnv;
            }
			set
            {
				if (value != null)
                {
                    RFPConnectionControl pTypedControl = _pControl as RFPConnectionControl;
					// The location is optional here: a missing key or missing control leaves the
					// control unchanged instead of throwing.
					if ((null != pTypedControl) && value.Contains("DefaultRasterFileLocation"))
                    {
                        pTypedControl.SourceFileName = (value["DefaultRasterFileLocation"]).ToString();
                    }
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
                RFPConnectionControl _pTypedControl = _pControl as RFPConnectionControl;

                if (_pTypedControl != null)
                    oConnectionName = _pTypedControl.ConnectionName;
                else
                    oConnectionName = string.Empty;
                GC.KeepAlive(this);
                return oConnectionName;
            }
            set
            {
                RFPConnectionControl _pTypedControl = _pControl as RFPConnectionControl;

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
        /// PluginNoteStateChanged
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            var pTypedControl = _pControl as RFPConnectionControl;

            if (null != pTypedControl)
                pTypedControl.SetPlugin(this);
        }

        /// <summary>
        /// SourceFileName
        /// </summary>
        public string SourceFileName
        {
            get
            {
                string oSourceFileName;
                RFPConnectionControl _pTypedControl = _pControl as RFPConnectionControl;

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
                RFPConnectionControl _pTypedControl = _pControl as RFPConnectionControl;

                if (_pTypedControl != null)
                    _pTypedControl.SourceFileName = value;
                GC.KeepAlive(this);
            }
        }
    }
}
