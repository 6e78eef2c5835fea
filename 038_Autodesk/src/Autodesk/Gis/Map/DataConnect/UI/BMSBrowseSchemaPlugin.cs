/*
 * Supplies the schema-browsing control for one data provider. PluginControl creates a
 * BMSBrowseSchemaControl on first read and keeps it in the base class's CachedPluginControl, so
 * every later read returns that same instance. Dispose runs the local cleanup hook before the base
 * class cleans up.
 */
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class BMSBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        public BMSBrowseSchemaPlugin(string strProviderName)
        {
        }

        public BMSBrowseSchemaPlugin()
        {
        }

        public override Control PluginControl
        {
            get
            {
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new BMSBrowseSchemaControl();
                }
                return this.CachedPluginControl;
            }
        }

        /// <summary>
        /// base.Dispose sits in the finally block so the base class still cleans up even if the
        /// local cleanup throws.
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
