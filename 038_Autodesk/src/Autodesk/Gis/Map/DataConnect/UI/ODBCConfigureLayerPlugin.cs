using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Supplies the layer-configuration control for an ODBC-style provider. The control is created
    /// on first read of PluginControl and cached in the base class's CachedPluginControl.
    /// ProviderName reads the base class's ProviderNameValue, which the named constructor fills
    /// through base(strProviderName). PluginNoteStateChanged hands this plugin to the cached
    /// control.
    /// </summary>
    public class ODBCConfigureLayerPlugin : GenericBrowseSchemaPlugin
    {
        public ODBCConfigureLayerPlugin(string strProviderName)
            : base(strProviderName)
        {
        }

        public ODBCConfigureLayerPlugin()
        {
        }

        public override Control PluginControl
        {
            get
            {
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new ODBCConfigureLayerControl();
                }
                return this.CachedPluginControl;
            }
        }

        public override string ProviderName
        {
            get
            {
                // Returns the name stored by the base class. It is not held in this class.
                return this.ProviderNameValue;
            }
        }

        public override void PluginNoteStateChanged()
        {
            // Nothing happens until PluginControl has created the control.
            if (null != this.CachedPluginControl)
            {
                ((ODBCConfigureLayerControl)this.CachedPluginControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// The finally block makes sure base.Dispose runs even if local cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
        private void DisposeManagedResources()
        {
        }
    }
}
