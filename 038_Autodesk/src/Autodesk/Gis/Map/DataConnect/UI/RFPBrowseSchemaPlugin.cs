using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Row source plugin object class for RFP Provider.
    /// </summary>
    public class RFPBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        /// <summary>
        /// Hides any provider name kept by the base class; ProviderName and SetProviderName use
        /// only this field.
        /// </summary>
        protected string _strProviderName;
        /// <summary>
        /// Its own control field, separate from the base class cache; created lazily by
        /// PluginControl.
        /// </summary>
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public RFPBrowseSchemaPlugin(string strProviderName)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            // The base class is constructed with its parameterless constructor, so the name lives
            // only in this class.
            _pControl = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RFPBrowseSchemaPlugin()
        {
            // Initialize members.
            _strProviderName = string.Empty;
            // Empty string rather than null, so ProviderName never returns null from this
            // constructor.
            _pControl = null;
        }

        /// <summary>
        /// PluginControl.
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                // Created on first access and reused afterwards.
                if (null == _pControl)
                {
                    _pControl = new RFPBrowseSchemaControl();
                }
                return this._pControl;
            }
        }

        /// <summary>
        /// ProviderName.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return this._strProviderName;
            }
        }

        /// <summary>
        /// The notification from parent to pass the states.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // Passes this plugin to the control; does nothing until the control exists.
            if (null != this._pControl)
            {
                ((RFPBrowseSchemaControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Provider name set method.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public void SetProviderName(string strProviderName)
        {
            // Changes only the value ProviderName returns; an existing control is not told.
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
