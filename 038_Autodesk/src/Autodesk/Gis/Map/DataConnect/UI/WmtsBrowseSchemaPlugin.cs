/*
 * Supplies the schema-browsing control for a WMTS provider. PluginControl creates a
 * WmtsBrowseSchemaControl on first read and caches it in the base class's CachedPluginControl, so
 * every later read returns that instance. The named constructor passes the provider name to the
 * base class. Dispose runs the empty local hook before base cleanup.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class WmtsBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        public WmtsBrowseSchemaPlugin(string strProviderName)
            : base(strProviderName)
        {
        }

        public WmtsBrowseSchemaPlugin()
        {
        }

        public override Control PluginControl
        {
            get
            {
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new WmtsBrowseSchemaControl();
                }
                return this.CachedPluginControl;
            }
        }

        /// <summary>
        /// base.Dispose sits in a finally block so it still runs if the local hook throws.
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
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void DisposeManagedResources()
        { }
    }
}
