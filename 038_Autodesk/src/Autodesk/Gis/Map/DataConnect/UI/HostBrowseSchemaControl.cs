/*
 * Hosts a schema-browsing plugin's client control inside a WinForms user control. Each
 * plugin-loading constructor runs InitializeComponent, then InitializeControl to create the
 * PluginHost, then SetBrowseSchemaPlugin. SetBrowseSchemaPlugin either creates the generic browse
 * plugin or loads a named type from an assembly by reflection, attaches it to the host and docks
 * its ClientControl in the panel. SetPlugin is called afterwards to bind a data connect plugin:
 * the generic control receives it directly, while a loaded plugin is detached, reattached and
 * initialized with the provider and feature source names. Only one browse plugin can be set per
 * instance.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using Autodesk.Gis.Map.DataConnect.Plugins;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class HostBrowseSchemaControl : System.Windows.Forms.UserControl
    {
        #region Control and component declarations
        private Panel panelPluginControlHost;
        private Label labelGenericBrowseSchemaTest;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Protected and private fields
        protected string _strProviderName;

        /// <summary>
        /// Assembly path and type name of the hosted plugin; SetBrowseSchemaPlugin stores its
        /// arguments here, so they are null or empty when the generic plugin is hosted.
        /// </summary>
        protected string _strPluginCtrlAssembly;
        protected string _strPluginCtrlType;

        /// <summary>
        /// True when SetBrowseSchemaPlugin chose the generic plugin because the assembly or type
        /// was null or empty; SetPlugin branches on it.
        /// </summary>
        protected bool _bHostingGenericCtrl = false;

        /// <summary>
        /// The plugin's ClientControl, docked in panelPluginControlHost; SetPlugin casts it to
        /// GenericBrowseSchemaControl when the generic plugin is hosted.
        /// </summary>
        protected Control _pPluginCtrl;
        protected IDataConnectPlugin _plugin = null;
        /// <summary>
        /// Host given to the plugin's Attach; created by InitializeControl, so it must exist before
        /// SetBrowseSchemaPlugin runs.
        /// </summary>
        protected IDataConnectPluginHost _pluginHost;
        /// <summary>
        /// Set only after a plugin and its client control are obtained; once it is non-null, any
        /// later SetBrowseSchemaPlugin call throws.
        /// </summary>
        protected IDataConnectBrowseFeatureSourcePlugin _pluginBrowseSchema = null;
        #endregion

        #region Construction and disposal
        /// <summary>
        /// Builds the control and loads type strType from the assembly at path strAssembly; a null
        /// or empty value for either falls back to the generic plugin.
        /// </summary>
        public HostBrowseSchemaControl(string strProviderName, string strAssembly, string strType)
        {
            _strProviderName = strProviderName;
            _strPluginCtrlAssembly = strAssembly;
            _strPluginCtrlType = strType;

            _bHostingGenericCtrl = false;
            _plugin = null;
            _pluginBrowseSchema = null;

            // Becomes true only after every step succeeds; if any step throws, the finally block
            // disposes the base control and the exception still propagates out of the constructor.
            bool bDisposeInitComponent = false;
            try
            {
                InitializeComponent();

                // Must run before SetBrowseSchemaPlugin, which attaches the plugin to the host
                // created here.
                InitializeControl();

                SetBrowseSchemaPlugin(_strPluginCtrlAssembly, _strPluginCtrlType);
                bDisposeInitComponent = true;
            }
            finally
            {
                if (!bDisposeInitComponent)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Hosts the generic browse plugin for the given provider.
        /// </summary>
        public HostBrowseSchemaControl(string strProviderName)
        {
            _strProviderName = strProviderName;

            _bHostingGenericCtrl = false;
            _plugin = null;
            _pluginBrowseSchema = null;

            bool bDisposeInitComponent = false;
            try
            {
                InitializeComponent();

                InitializeControl();

                SetBrowseSchemaPlugin(null, null);
                bDisposeInitComponent = true;
            }
            finally
            {
                if (!bDisposeInitComponent)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Builds the control with no plugin; SetBrowseSchemaPlugin must be called before
        /// SetPlugin, which throws otherwise.
        /// </summary>
        public HostBrowseSchemaControl()
        {
            _bHostingGenericCtrl = false;
            _plugin = null;
            _pluginBrowseSchema = null;

            bool bDisposeInitComponent = false;
            try
            {
                InitializeComponent();

                InitializeControl();

                bDisposeInitComponent = true;
            }
            finally
            {
                if (!bDisposeInitComponent)
                    base.Dispose(true);
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
				new System.ComponentModel.ComponentResourceManager(typeof(HostBrowseSchemaControl));
			this.panelPluginControlHost = new System.Windows.Forms.Panel();
			this.labelGenericBrowseSchemaTest = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panelPluginControlHost
			// 
			resources.ApplyResources(this.panelPluginControlHost, "panelPluginControlHost");
			this.panelPluginControlHost.Name = "panelPluginControlHost";
			// 
			// labelGenericBrowseSchemaTest
			// 
			resources.ApplyResources(this.labelGenericBrowseSchemaTest, "labelGenericBrowseSchemaTest");
			this.labelGenericBrowseSchemaTest.Name = "labelGenericBrowseSchemaTest";
			// 
			// HostBrowseSchemaControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelGenericBrowseSchemaTest);
            this.Controls.Add(this.panelPluginControlHost);
            this.MinimumSize = new System.Drawing.Size(160,106);
			this.Name = "HostBrowseSchemaControl";
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
        #endregion

        /// <summary>
        /// Creates the browse plugin, attaches it to the host and adds its client control to the
        /// panel. Fields are assigned only once ClientControl is non-null, so a failure before that
        /// point leaves no plugin set and a later call can try again. Any exception is written to
        /// the console and rethrown.
        /// </summary>
        public void SetBrowseSchemaPlugin(string strAssembly, string strType)
        {
            if (null != _pluginBrowseSchema)
            {
                throw new InvalidOperationException();
            }

            _bHostingGenericCtrl = false;
            if (String.IsNullOrEmpty(strAssembly) || String.IsNullOrEmpty(strType))
            {
                _bHostingGenericCtrl = true;
            }

            Control ctrlPluginControl = null;
            IDataConnectBrowseFeatureSourcePlugin pluginCtrl = null;
            try
            {
                pluginCtrl = null;
                ctrlPluginControl = null;

                if (_bHostingGenericCtrl)
                {
                    pluginCtrl = new GenericBrowseSchemaPlugin();
                }
                else
                {
                    // Loads the assembly by path; a missing or unloadable file raises an exception
                    // from LoadFrom, which the outer catch logs and rethrows.
                    Assembly ctrlPlugin = Assembly.LoadFrom(strAssembly);
                    if (null == ctrlPlugin)
                    {
                        string strMsg = "' not found.";
                        throw new System.ArgumentException("Specified assembly '" + strAssembly + strMsg);
                    }

                    Type tCtrlPluginCtrlType = ctrlPlugin.GetType(strType);
                    if (null == tCtrlPluginCtrlType)
                    {
                        string strMsg = "' not found in specified assembly '" + strAssembly + "'.";
                        throw new System.ArgumentException("Plugin Control type '" + strType + strMsg);
                    }

                    try
                    {
                        // A type that does not implement IDataConnectBrowseFeatureSourcePlugin
                        // fails this cast with InvalidCastException, which is logged and rethrown.
                        pluginCtrl = (IDataConnectBrowseFeatureSourcePlugin)Activator.CreateInstance(tCtrlPluginCtrlType);
                        if (null == pluginCtrl)
                        {
                            string strMsg = "'.";
                            throw new System.ArgumentException("Unable to create instance of Control of type '" + strType + strMsg);
                        }
                    }
                    catch (InvalidCastException invalidCastEx)
                    {
                        string strMsg = invalidCastEx.Message;
                        System.Console.WriteLine("Control does not implement required interface.\n" + strMsg);
                        throw invalidCastEx;
                    }

                }

                pluginCtrl.Attach(this._pluginHost);
                
                ctrlPluginControl = pluginCtrl.ClientControl;

                if (null == ctrlPluginControl)
                {
                    string strMsg = "'.";
                    throw new System.InvalidOperationException("Unable to Control instance from connection plugin '" + strType + strMsg);
                }

                _strPluginCtrlAssembly = strAssembly;
                _strPluginCtrlType = strType;

                _pluginBrowseSchema = pluginCtrl;
                _pPluginCtrl = ctrlPluginControl;

                ctrlPluginControl.Anchor = AnchorStyles.Top
                                            | AnchorStyles.Left;
                // Dock Fill makes the client control fill the host panel.
                ctrlPluginControl.Dock = DockStyle.Fill;
                ctrlPluginControl.Enabled = true;
                System.Drawing.Point pt = new System.Drawing.Point(0, 0);
                ctrlPluginControl.Location = pt;
                ctrlPluginControl.Name = strType;
                ctrlPluginControl.TabIndex = 0;
                ctrlPluginControl.Visible = true;

                panelPluginControlHost.Controls.Add(ctrlPluginControl);
            }
            catch (Exception ex)
            {
                string strMsg = ex.ToString();
                System.Console.WriteLine("Error loading connection plugin:\n" + strMsg);
                throw ex;
            }
            // GC.KeepAlive(this) keeps this instance reachable until this point of the call; the
            // other methods end the same way.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Binds a data connect plugin to the hosted browse plugin. Throws ArgumentNullException
        /// for null, and InvalidOperationException while no browse plugin or client control is
        /// present.
        /// </summary>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            if (null == plugin)
            {
                throw new ArgumentNullException();
            }

            if (null != this.BrowseSchemaPlugin && null != this.BrowseSchemaPlugin.ClientControl)
            {
                _plugin = plugin;

                // For the generic plugin, the data connect plugin goes straight to its
                // GenericBrowseSchemaControl; a wrong control type is only logged, so the call
                // still returns normally.
                if (_bHostingGenericCtrl)
                {
                    try
                    {
                        ((GenericBrowseSchemaControl)this._pPluginCtrl).SetPlugin(plugin);
                    }
                    catch (InvalidCastException invalidCastEx)
                    {
                        string strMsg = invalidCastEx.Message;
                        System.Console.WriteLine("Generic Browse Schema Control invalid type.\n" + strMsg);
                    }
                }
                else
                {
                    if (null != BrowseSchemaPlugin)
                    {
                        // Detach then Attach reconnects the plugin to the host before Initialize
                        // receives the provider name and the feature source name, in that order.
                        BrowseSchemaPlugin.Detach();
                        BrowseSchemaPlugin.Attach(this._pluginHost);
                        IDataConnectBrowseFeatureSourcePlugin pPlugin = this.BrowseSchemaPlugin;
                        string strClassName = plugin.FeatureSourceName;
                        string strProvider = plugin.ProviderName;
                        pPlugin.Initialize(strProvider, strClassName);
                    }
                }
                GC.KeepAlive(this);
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }
 
        public IDataConnectBrowseFeatureSourcePlugin BrowseSchemaPlugin
        {
            get { return _pluginBrowseSchema; }
        }

        /// <summary>
        /// Wraps the AutoCAD application object in a PluginHost so that plugins can reach it
        /// through HostApplication.
        /// </summary>
        protected void InitializeControl()
        {
            this._pluginHost = new PluginHost(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Disposes the designer component container, then the base control, even if the first step
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    components?.Dispose();
                    GC.KeepAlive(this);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
                base.Dispose(disposing);
        }

        #region Utilities
        /// <summary>
        /// Minimal IDataConnectPluginHost: exposes the host application object and ignores
        /// parameter change notifications.
        /// </summary>
        public class PluginHost : IDataConnectPluginHost
        {
            protected object _hostApp;

            public PluginHost(object hostApp)
            {
                _hostApp = hostApp;
            }

            public virtual object HostApplication
            {
                get { return _hostApp; }
            }

            public virtual void ParameterValueChanged(object objSrc)
            {
            } 
        }
        #endregion Utilities
    }
}
