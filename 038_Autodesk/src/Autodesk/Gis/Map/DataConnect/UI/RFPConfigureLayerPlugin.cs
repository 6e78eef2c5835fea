/*
 * Supplies the layer-configuration control for an RFP provider. PluginControl creates an
 * RFPConfigureLayerControl on first read and keeps it in the base class's CachedPluginControl, so
 * later reads return the same instance. ProviderName comes from the base class's
 * ProviderNameValue, which is set through base(strProviderName). PluginNoteStateChanged lets the
 * control see this plugin's state once the control exists.
 */
using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Row source plugin object class for RFP Provider.
    /// </summary>
    public class RFPConfigureLayerPlugin : GenericBrowseSchemaPlugin
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="strProviderName">Provider name.</param>
        public RFPConfigureLayerPlugin(string strProviderName) : base(strProviderName)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RFPConfigureLayerPlugin(): base()
        {
        }

        /// <summary>
        /// PluginControl.
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                // The control is created only once; after that, every caller gets the same cached
                // instance.
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new RFPConfigureLayerControl();
                }
                return this.CachedPluginControl;
            }
        }

        /// <summary>
        /// ProviderName.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                // This reflects the name passed to the base constructor, or whatever the
                // parameterless base constructor leaves there.
                return this.ProviderNameValue;
            }
        }

        /// <summary>
        /// The notification from parent to pass the states.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // Calling this before PluginControl has been read does nothing, because the control is
            // not created here.
            if (null != this.CachedPluginControl)
            {
                ((RFPConfigureLayerControl)this.CachedPluginControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // base.Dispose is placed in a finally block so it runs even if DisposeManagedResources
            // throws.
            if (disposing)
            {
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


        /// <summary>
        /// This local cleanup hook currently has nothing to release.
        /// </summary>
        private void DisposeManagedResources()
        {
        }
    }
}
