using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Plugin for browsing the schema of a connected feature source; the provider name is supplied
    /// by the caller rather than fixed by the class.
    /// </summary>
    public class GenericBrowseSchemaPlugin : BaseDataConnectPlugin, Autodesk.Gis.Map.DataConnect.Plugins.IDataConnectBrowseFeatureSourcePlugin
    {
        protected string ProviderNameValue;
        protected Control CachedPluginControl;
        /// <summary>
        /// Takes the provider name as given; null is stored unchanged and returned by ProviderName.
        /// </summary>
        public GenericBrowseSchemaPlugin(string strProviderName)
        {
            try
            {
                ProviderNameValue = strProviderName;
                CachedPluginControl = null;
            }
            catch
            {
                // Releases base-class registration if construction fails, then rethrows so the
                // caller still sees the original exception.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GenericBrowseSchemaPlugin()
        {
            try
            {
                // Parameterless form starts with an empty provider name until SetProviderName is
                // called.
                ProviderNameValue = string.Empty;
                CachedPluginControl = null;
            }
            catch 
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Get the plugin control
        /// </summary>
        public override Control PluginControl
        {
            get 
            {
                // The control is created once on first access and reused afterwards, so state
                // changes reach the same instance.
                if (CachedPluginControl == null)
                {
                    CachedPluginControl = new GenericBrowseSchemaControl();
                }
                return CachedPluginControl;
            }
        }

        /// <summary>
        /// Get pluginw name
        /// </summary>
        public override string ProviderName
        {
            get { return ProviderNameValue; }
        }

        /// <summary>
        /// Notify the state of fature source is changd.
        /// </summary>
        public override void PluginNoteStateChanged()
        {
            // Does nothing until PluginControl has been read at least once, because no control
            // exists before then.
            GenericBrowseSchemaControl pControl = CachedPluginControl as GenericBrowseSchemaControl;
            if (pControl != null)
            {
                pControl.SetPlugin(this);
            }
        }

        /// <summary>
        /// Seta provider name by string
        /// </summary>
        /// <param name="strProviderName">the provider names</param>
        /// <summary>A host of outside plugins attaches it without a palette.</summary>
        public void Attach(Autodesk.Gis.Map.DataConnect.Plugins.IDataConnectPluginHost host)
        {
        }

        public UserControl ClientControl
        {
            get { return (UserControl)PluginControl; }
        }

        /// <summary>Shows the classes of the feature source.</summary>
        public void Initialize(string providerName, string featureSourceName)
        {
            SetProviderName(providerName);
            Attach(providerName, featureSourceName);
        }

        public void SetProviderName(string strProviderName)
        {
            // Changing the name later does not rebuild the cached control.
            ProviderNameValue = strProviderName;
        }

        /// <summary>
        /// Dispose un manges resorce and call base class to unregister
        /// </summary>
        /// <param name="bDispose"></param>
        protected override void Dispose(bool bDispose)
        {
            // Both branches end in the base Dispose, so base cleanup runs whether or not managed
            // disposal was requested.
            if (bDispose)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(bDispose);
                }
            }
            else
            {
                base.Dispose(bDispose);
            }
        }
    }

    /// <summary>
    /// Same browsing behaviour as the generic plugin, but it shows the control variant for the
    /// online map service.
    /// </summary>
    public class AgolBrowseSchemaPlugin : GenericBrowseSchemaPlugin
    {
        public AgolBrowseSchemaPlugin(string strProviderName) : base(strProviderName)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AgolBrowseSchemaPlugin()
        { 
        }

        /// <summary>
        /// Get the plugin control
        /// </summary>
        public override Control PluginControl
        {
            get
            {
                // Overrides the base getter so the cached field holds AgolBrowseSchemaControl;
                // PluginNoteStateChanged in the base then finds no GenericBrowseSchemaControl
                // through its cast unless that type derives from it.
                if (CachedPluginControl == null)
                {
                    CachedPluginControl = new AgolBrowseSchemaControl();
                }
                return CachedPluginControl;
            }
        }

        /// <summary>
        /// Dispose un manges resorce and call base class to unregister
        /// </summary>
        /// <param name="bDispose"></param>
        protected override void Dispose(bool bDispose)
        {
            if (bDispose)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(bDispose);
                }
            }
            else
            {
                base.Dispose(bDispose);
            }
        }
    }
}
