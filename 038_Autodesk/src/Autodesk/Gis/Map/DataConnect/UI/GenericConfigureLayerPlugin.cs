using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Row source plugin object class for Generic Provider.
    /// </summary>
    public class GenericConfigureLayerPlugin : GenericBrowseSchemaPlugin
    {
        /// <summary>
        /// Hides any base-class provider name; ProviderName and SetProviderName read and write only
        /// this field.
        /// </summary>
        protected string _strProviderName;
        /// <summary>
        /// Separate from the base class cache; created lazily by PluginControl.
        /// </summary>
        protected Control _pControl;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public GenericConfigureLayerPlugin(string strProviderName)
        {
            // Initialize members.
            _strProviderName = strProviderName;
            // The base is built with its parameterless constructor, so the name exists only here.
            _pControl = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GenericConfigureLayerPlugin()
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
                    _pControl = new GenericConfigureLayerControl();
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
                ((GenericConfigureLayerControl)this._pControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Provider name set method.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public void SetProviderName(string strProviderName)
        {
            // Updates only what ProviderName returns; an existing control is not notified.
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
