/*
 * Supplies the schema-browsing control for an ODBC-style provider. The control is created on first
 * read and cached in the base class's CachedPluginControl. ProviderName comes from the base
 * class's ProviderNameValue, which the named constructor fills through base(strProviderName).
 * PluginNoteStateChanged passes this plugin to the cached control once it exists.
 */
using System.Windows.Forms;


namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class ODBCBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        public ODBCBrowseSchemaPlugin (string strProviderName) : base(strProviderName)
        {
        }

        public ODBCBrowseSchemaPlugin ()
        {
        }

        public override Control PluginControl
        {
            get
            {
                if (null == this.CachedPluginControl)
                {
                    this.CachedPluginControl = new ODBCBrowseSchemaControl();
                }
                return this.CachedPluginControl;
            }
        }

        public override string ProviderName
        {
            get
            {
                // Returns whatever name the base class holds, as set through the base constructor.
                return this.ProviderNameValue;
            }
        }

        public override void PluginNoteStateChanged()
        {
            // Before the control has been created, this call has no effect.
            if (null != this.CachedPluginControl)
            {
                ((ODBCBrowseSchemaControl)this.CachedPluginControl).SetPlugin(this);
            }
        }

        /// <summary>
        /// base.Dispose runs in a finally block so the base class still cleans up if the local hook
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
