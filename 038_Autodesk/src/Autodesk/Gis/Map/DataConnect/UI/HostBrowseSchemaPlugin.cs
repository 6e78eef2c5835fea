using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Row source plugin object class for Host Provider.
    /// </summary>
    public class HostBrowseSchemaPlugin : BaseDataConnectPlugin
    {
        /// <summary>
        /// Full provider name handed to the control when it is created.
        /// </summary>
        protected string _strProviderName;
        /// <summary>
        /// Together with _strPluginCtrlType decides which control constructor is used; both must be
        /// non-empty.
        /// </summary>
        protected string _strPluginCtrlAssembly;
        protected string _strPluginCtrlType;
        /// <summary>
        /// Never assigned in this class, unlike the connection plugin.
        /// </summary>
        protected string _strConnNamePrefix;
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Host provider name.</param>
        /// <param name="strAssembly">Host plugin control assembly name.</param>
        /// <param name="strType">Host plugin control type name.</param>
        public HostBrowseSchemaPlugin(string strProviderName, string strAssembly, string strType)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            // Read only when PluginControl first builds the control.
            _strPluginCtrlAssembly = strAssembly;
            _strPluginCtrlType = strType;
            _pControl = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Host provider name.</param>
        public HostBrowseSchemaPlugin(string strProviderName)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            // Assembly and type stay null here, so the provider-name-only control is always built.
            _pControl = null;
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
                    // Decided once; the cached control is not replaced if the fields change later.
                    if (!string.IsNullOrEmpty(_strPluginCtrlAssembly) &&
                        !string.IsNullOrEmpty(_strPluginCtrlType))
                    {
                        _pControl = new HostBrowseSchemaControl(_strProviderName,
                                                                _strPluginCtrlAssembly,
                                                                _strPluginCtrlType);
                    }
                    else
                    {
                        _pControl = new HostBrowseSchemaControl(_strProviderName);
                    }
                }
                return _pControl;
            }
        }

        /// <summary>
        /// ProviderName.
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
            // Passes this plugin to the control; skipped until the control exists.
            if (null != this._pControl)
            {
                ((HostBrowseSchemaControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Provider name set method.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public void SetProviderName(string strProviderName)
        {
            // Updates only what ProviderName returns; an already built control keeps the name it
            // was created with.
            _strProviderName = strProviderName;
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Base dispose still runs if managed cleanup throws.
                try
                {
                    this.DisposeManagedResources();
                }
                finally
                {
                    base.Dispose (disposing);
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
