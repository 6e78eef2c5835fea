/*
 * Wraps a connection form supplied by a provider plugin. The control is built either from a named
 * assembly and type or from the provider name alone. The connection parameters, password key and
 * connection name are read from, or forwarded to, the inner ConnectionPlugin object that the
 * control exposes. The default connection name prefix is worked out once, at construction, from
 * the provider name. Apart from the constructor arguments and the control created on demand,
 * nothing is stored here, so every getter returns an empty value until PluginControl has been
 * read.
 */
using System;
using Autodesk.Gis.Map.DataConnect.Plugins;
using System.Collections;
using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Plugin object class for connection user interface.
    /// This object is instantiated here and passed to host
    /// process via a handle.
    /// </summary>
    public class HostConnectionPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// The provider name is returned as ProviderName, passed to the control and used to derive
        /// the name prefix.
        /// </summary>
        protected string _strProviderName;
        /// <summary>
        /// The assembly and type names are used only when both are non-empty. The one-argument
        /// constructor leaves them null.
        /// </summary>
        protected string _strPluginCtrlAssembly;
        protected string _strPluginCtrlType;
        /// <summary>
        /// Filled once by SetConnectionNamePrefix in each constructor and returned by
        /// DefaultConnectionNamePrefix.
        /// </summary>
        protected string _strConnNamePrefix;
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Host provider name.</param>
        /// <param name="strAssembly">Host plugin control assembly name.</param>
        /// <param name="strType">Host plugin control type name.</param>
        public HostConnectionPlugin(string strProviderName, string strAssembly, string strType)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            _strPluginCtrlAssembly = strAssembly;
            _strPluginCtrlType = strType;
			_pControl = null;
            // Deriving the prefix can throw, for example when Split is called on a null provider
            // name. The catch disposes the base object and rethrows so that no partly built plugin
            // is left behind.
            try
            {
                SetConnectionNamePrefix(strProviderName);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Host provider name.</param>
        public HostConnectionPlugin(string strProviderName)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            _pControl = null;
            try
            {
                SetConnectionNamePrefix(strProviderName);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// PluginControl.
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                if (null == _pControl)
                {
                    // The assembly-and-type constructor is chosen only when both strings are
                    // non-empty; otherwise the control is built from the provider name alone.
                    if (!string.IsNullOrEmpty(_strPluginCtrlAssembly) &&
                        !string.IsNullOrEmpty(_strPluginCtrlType))
                    {
                        _pControl = new HostConnectionControl(_strProviderName,
                                                              _strPluginCtrlAssembly,
                                                              _strPluginCtrlType);
                    }
                    else
                    {
                        _pControl = new HostConnectionControl(_strProviderName);
                    }
                }
                return _pControl;
            }
        }

        /// <summary>
        /// Password key (e.g. RDBMS).
        /// </summary>
        public override string PasswordParameterKey
        {
            get
            {
                // A password parameter name is available only when the inner plugin implements
                // IDataConnectConnectionCredentials. Otherwise, or before the control exists, an
                // empty string is returned.
                if (null != _pControl &&
                    typeof(IDataConnectConnectionCredentials).IsInstanceOfType(((HostConnectionControl)_pControl).ConnectionPlugin))
                {
                    IDataConnectConnectionCredentials pCredentials =
                      (IDataConnectConnectionCredentials)((HostConnectionControl)_pControl).ConnectionPlugin;

                    if (null != pCredentials)
                    {
                        string strName = pCredentials.PasswordParameterName;
                        GC.KeepAlive(this);
                        return strName;
                    }
                }
                GC.KeepAlive(this);
                return string.Empty;
            }
        }

        /// <summary>
        /// ConnectionParameters property.
        /// </summary>
        public override IDictionary ConnectionParameters
        {
            get
            {
                // A new case-insensitive dictionary is built on every read. Each name the inner
                // plugin lists becomes a key holding that plugin's current value, so a plugin
                // listing two names yields exactly two entries.
                IDictionary pIDictionary = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

                if (null != _pControl)
                {
                    string[] strNames = ((HostConnectionControl)_pControl).ConnectionPlugin.ConnectionParameterNames;
                    // A null list of names gives back an empty dictionary.
                    if (null != strNames)
                    {
                        for (int i = 0; i < strNames.Length; i++)
                        {
                            string strName = strNames[i];
                            pIDictionary[strName] = ((HostConnectionControl)_pControl).ConnectionPlugin.GetConnectionParameter(strName);
                        }
                    }
                }
                GC.KeepAlive(this);

                return pIDictionary;
            }
            set
            {
                if (value != null)
                {
                    if (null != _pControl)
                    {
                        // Only names the inner plugin lists are looked up, so extra keys in the
                        // incoming dictionary are ignored. A null dictionary, or no control,
                        // changes nothing.
                        string[] keys = ((HostConnectionControl)_pControl).ConnectionPlugin.ConnectionParameterNames;
                        if (keys != null)
                        {
                            for (int i = 0; i < keys.Length; i++)
                            {
                                string key = keys[i];
                                // Missing keys and empty values are skipped, so a value cannot be
                                // cleared through this setter; a present key with a null value
                                // is also skipped.
                                if (value.Contains(key) && value[key] != null && !string.IsNullOrEmpty(value[key].ToString()))
                                {
                                    ((HostConnectionControl)_pControl).ConnectionPlugin.SetConnectionParameter(key, value[key].ToString());
                                }
                            }
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A connection name.
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                if (null != this._pControl)
                {
                    string strName = ((HostConnectionControl)this._pControl).ConnectionName;
                    GC.KeepAlive(this);
                    return strName;
                }
                GC.KeepAlive(this);
                return string.Empty;
            }
            set
            {
                if (null != this._pControl)
                {
                    ((HostConnectionControl)this._pControl).ConnectionName = value;
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A connection default name prefix.
        /// </summary>
        public override string DefaultConnectionNamePrefix
        {
            get
            {
                // This is empty when the provider name has no dot. Otherwise it is the segment
                // after the first dot, or the resource string chosen in SetConnectionNamePrefix.
                return _strConnNamePrefix;
            }
        }

        /// <summary>
        /// The provider name.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return _strProviderName;
            }
        }

        /// <summary>
        /// The notification from parent to pass the states.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // This only refreshes an existing control and never creates one.
            if (null != this._pControl)
            {
                ((HostConnectionControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Set Connection Name Prefix.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        protected void SetConnectionNamePrefix(string strProviderName)
        {
            // Splitting on dots turns a name like "A.B.C" into three segments, so the prefix
            // becomes "B". A name with no dot gives a single segment and leaves the prefix empty.
            string[] strProvProdName = strProviderName.Split(new char[] { '.' });
            // Only valid if length is greater than 1.
            if (strProvProdName.Length > 1)
            {
                // GetValue(1) takes the second segment, the text between the first and second
                // dots.
                _strConnNamePrefix = strProvProdName.GetValue(1).ToString();
            }
            else
            {
                // Default to empty string.
                _strConnNamePrefix = string.Empty;
            }

            // Update name prefix if Enterprise Industry Model.
            if (_strConnNamePrefix == "Topobase")
            { _strConnNamePrefix = UIRes.ResourceMgr.Instance.GetString("EnterpriseIndustryModels.DefaultConnectionName"); }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in a finally block so base cleanup still runs if the local hook
            // throws.
            if (disposing)
            {
                try
                {
                    this.DisposeManagedResources();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose (false);
            }
        }

        private void DisposeManagedResources()
        {
        }
    }
}
