/*
 * Supplies the schema-browsing control for a GeoPackage-style data source. PluginControl creates a
 * GeoPackageBrowseSchemaControl on first read and keeps it in the base class's
 * CachedPluginControl. Both constructors defer to the base class, and the named one passes the
 * provider name on. Dispose runs the local hook and then the base cleanup.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class GeoPackageBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        public GeoPackageBrowseSchemaPlugin(string strProviderName)
            : base(strProviderName)
        {
        }
        public GeoPackageBrowseSchemaPlugin()
        {
        }

        public override Control PluginControl
        {
            get
            {
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new GeoPackageBrowseSchemaControl();
                }
                return this.CachedPluginControl;
            }
        }

        /// <summary>
        /// base.Dispose runs in a finally block, so base cleanup happens even if the local hook
        /// throws.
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
        {
        }
    }
}
