/*
 * Hosts a connection plugin's client control beneath a connection name box and a Connect button.
 * Each plugin-loading constructor runs InitializeComponent, then InitializeControl, which creates
 * the PluginHost and hooks the name box. It then runs SetConnectionPlugin, which loads a plugin
 * type by reflection (a default assembly and type when none is given), attaches and initializes it
 * with the provider name, docks its control in the panel and subscribes to its parameter changes.
 * SetPlugin then fills the name and connection parameters from a data connect plugin, taken from
 * an existing feature source or from defaults. Name edits and plugin parameter changes both
 * re-evaluate whether Connect is enabled, and Connect opens the connection through the data
 * connect plugin.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using Autodesk.Gis.Map.DataConnect.Plugins;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class HostConnectionControl : System.Windows.Forms.UserControl
    {
        #region Control and component declarations
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Button buttonConnect;
        private Panel panelPluginControlHost;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Protected and private fields
        protected string _strProviderName;
        /// <summary>
        /// Fallback plugin: this file name is resolved in the directory of the executing assembly,
        /// and the type name below is looked up in it.
        /// </summary>
        protected static string k_strGenericPluginCtrlAssembly = "AcMapDataConnectPlugins.dll";
        protected static string k_strGenericPluginCtrlType = "Autodesk.Gis.Map.DataConnect.Plugins.GenericProviderConnectionPlugin";

        /// <summary>
        /// Assembly path and type name actually loaded, recorded after the client control is
        /// obtained; they hold the fallback values when the default plugin was used.
        /// </summary>
        protected string _strPluginCtrlAssembly;
        protected string _strPluginCtrlType;
        protected Control _pPluginCtrl;
        /// <summary>
        /// Data connect plugin set by SetPlugin; the Connect button does nothing while it is null.
        /// </summary>
        protected IDataConnectPlugin _plugin = null;
        protected IDataConnectPluginHost _pluginHost;
        /// <summary>
        /// Non-null once SetConnectionPlugin succeeds; SetPlugin and EnableControls read it through
        /// ConnectionPlugin.
        /// </summary>
        protected IDataConnectConnectionPlugin _pluginConnection = null;
        #endregion

        #region Construction and disposal
        /// <summary>
        /// Loads strType from strAssembly, falling back to the default plugin when either is null
        /// or empty, and initializes the plugin with strProviderName.
        /// </summary>
        public HostConnectionControl(string strProviderName, string strAssembly, string strType)
        {
            _strProviderName = strProviderName;
            _strPluginCtrlAssembly = strAssembly;
            _strPluginCtrlType = strType;

            _plugin = null;
            _pluginConnection = null;

            // Set only after every step succeeds; on an exception, the finally block disposes the
            // base control and the exception continues out of the constructor.
            bool bDisposeInitComponent = false;
            try
            {
                InitializeComponent();

                // Must run before SetConnectionPlugin, which attaches the plugin to the host
                // created here.
                InitializeControl();

                SetConnectionPlugin(_strPluginCtrlAssembly, _strPluginCtrlType);
                bDisposeInitComponent = true;
            }
            finally
            {
                if (!bDisposeInitComponent)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Same as the full constructor, but with the default connection plugin.
        /// </summary>
        public HostConnectionControl(string strProviderName)
        {
            _strProviderName = strProviderName;

            _plugin = null;
            _pluginConnection = null;

            bool bDisposeInitComponent = false;
            try
            {
                InitializeComponent();

                InitializeControl();

                SetConnectionPlugin(null, null);
                bDisposeInitComponent = true;
            }
            finally
            {
                if (!bDisposeInitComponent)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Creates no plugin; _strProviderName stays null, and that null is what Initialize
        /// receives if SetConnectionPlugin is called later.
        /// </summary>
        public HostConnectionControl()
        {
            _plugin = null;
            _pluginConnection = null;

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
				new System.ComponentModel.ComponentResourceManager(typeof(HostConnectionControl));
			this.labelConnectionName = new System.Windows.Forms.Label();
			this.textBoxConnectionName = new System.Windows.Forms.TextBox();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.panelPluginControlHost = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// labelConnectionName
			// 
			resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
			this.labelConnectionName.Name = "labelConnectionName";
			// 
			// textBoxConnectionName
			// 
			resources.ApplyResources(this.textBoxConnectionName, "textBoxConnectionName");
			this.textBoxConnectionName.Name = "textBoxConnectionName";
			// 
			// buttonConnect
			// 
			resources.ApplyResources(this.buttonConnect, "buttonConnect");
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.UseVisualStyleBackColor = true;
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// panelPluginControlHost
			// 
			resources.ApplyResources(this.panelPluginControlHost, "panelPluginControlHost");
			this.panelPluginControlHost.Name = "panelPluginControlHost";
			// 
			// HostConnectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelPluginControlHost);
			this.Controls.Add(this.buttonConnect);
			this.Controls.Add(this.textBoxConnectionName);
			this.Controls.Add(this.labelConnectionName);
			this.Name = "HostConnectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
        #endregion

        /// <summary>
        /// Loads, creates, attaches and initializes the connection plugin, then docks its client
        /// control and subscribes to ParameterValueChangedEvent. The fields are assigned only after
        /// ClientControl is non-null. Any exception is logged to the console and rethrown, and a
        /// second call after a success throws InvalidOperationException.
        /// </summary>
        public void SetConnectionPlugin(string strAssembly, string strType)
        {
            Control ctrlPluginControl = null;
            IDataConnectConnectionPlugin pluginCtrl = null;
            Exception ex = null;
            string strMsg = null;
            object obj = null;
            Type tCtrlPluginCtrlType = null;
            Assembly ConnectionPluginCtrlDLLAssembly = null;
            string strExceptionMsg = null;
            InvalidCastException invalidCastEx = null;
            string strActivatorExceptionMsg = null;

            if (null != _pluginConnection)
            {
                throw new System.InvalidOperationException();
            }

            if (String.IsNullOrEmpty(strAssembly) || String.IsNullOrEmpty(strType))
            {
                // Example: with the executing assembly in folder X, the path becomes
                // X\AcMapDataConnectPlugins.dll.
                strAssembly = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), k_strGenericPluginCtrlAssembly);
                strType = k_strGenericPluginCtrlType;
            }

            try
            {
                ConnectionPluginCtrlDLLAssembly = Assembly.LoadFrom(strAssembly);
                if (null == ConnectionPluginCtrlDLLAssembly)
                {
                    // Messages come from resource format strings; here the format receives the
                    // assembly path, and for the type lookup below it receives the type name and
                    // then the assembly path.
                    strExceptionMsg = UI.UIRes.ResourceMgr.Instance.GetString("HostConnectionControl.PluginAssemblyNotFound.Format");
                    strMsg = String.Format(strExceptionMsg, strAssembly);
                    throw new System.Exception(strMsg);
                }

                tCtrlPluginCtrlType = ConnectionPluginCtrlDLLAssembly.GetType(strType);
                if (null == tCtrlPluginCtrlType)
                {
                    strExceptionMsg = UI.UIRes.ResourceMgr.Instance.GetString("HostConnectionControl.PluginControlNotFound.Format");
                    strMsg = String.Format(strExceptionMsg, strType, strAssembly);
                    throw new System.Exception(strMsg);
                }

                pluginCtrl = null;
                try
                {
                    obj = null;
                    obj = Activator.CreateInstance(tCtrlPluginCtrlType);

                    // An object that does not implement IDataConnectConnectionPlugin throws
                    // InvalidCastException here; the catch below rewraps it as an Exception with
                    // the cast error as its inner exception.
                    pluginCtrl = (IDataConnectConnectionPlugin)obj;
                    if (null == pluginCtrl)
                    {
                        strExceptionMsg = UI.UIRes.ResourceMgr.Instance.GetString("HostConnectionControl.FailedToCreatePluginControl.Format");
                        strMsg = String.Format(strExceptionMsg, strType);
                        throw new System.Exception(strMsg);
                    }
                }
                catch (InvalidCastException iCastEx)
                {
                    invalidCastEx = iCastEx;
                    strExceptionMsg = UI.UIRes.ResourceMgr.Instance.GetString("HostConnectionControl.PluginControlMissingInterface.Format");
                    strMsg = String.Format(strExceptionMsg, strType);
                    System.Console.WriteLine(strMsg);
                    throw new System.Exception(strMsg, invalidCastEx);
                }

                pluginCtrl.Attach(this._pluginHost);

                // Initialize follows Attach and receives the provider name given to the
                // constructor.
                pluginCtrl.Initialize(_strProviderName);

                ctrlPluginControl = pluginCtrl.ClientControl;

                if (null == ctrlPluginControl)
                {
                    strExceptionMsg = UI.UIRes.ResourceMgr.Instance.GetString("HostConnectionControl.FailedToCreatePluginControl.Format");
                    strActivatorExceptionMsg = String.Format(strExceptionMsg, strType);
                    throw new System.InvalidOperationException(strActivatorExceptionMsg);
                }

                _pluginConnection = pluginCtrl;
                _strPluginCtrlAssembly = strAssembly;
                _strPluginCtrlType = strType;

                ctrlPluginControl.Anchor = AnchorStyles.Top
                                            | AnchorStyles.Left;
                ctrlPluginControl.Dock = DockStyle.Fill;
                ctrlPluginControl.Enabled = true;
                System.Drawing.Point pt = new System.Drawing.Point(0, 0);
                ctrlPluginControl.Location = pt;
                ctrlPluginControl.Name = strType;
                ctrlPluginControl.TabIndex = 0;
                ctrlPluginControl.Visible = true;

                panelPluginControlHost.Controls.Add(ctrlPluginControl);

                // Subscribed last, after the control is in the panel; each parameter change
                // re-evaluates the Connect button.
                pluginCtrl.ParameterValueChangedEvent += new ParameterValueChangedEventHandler(
                    PluginParameterValueChanged);                
            }
            catch (Exception ex2)
            {
                ex = ex2;
                strMsg = ex.ToString();
                System.Console.WriteLine("Error loading connection plugin:\n" + strMsg);
                throw ex;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills the name box and the connection plugin's parameters from plugin. Throws
        /// ArgumentNullException for null, and InvalidOperationException until a connection plugin
        /// with a client control exists.
        /// </summary>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            if (null == plugin)
            {
                throw new ArgumentNullException();
            }

            if (null != this.ConnectionPlugin && null != this.ConnectionPlugin.ClientControl)
            {
                this._plugin = plugin;

                // A non-empty FeatureSourceName marks an existing feature source, whose name and
                // stored properties are copied into the form.
                if (!String.IsNullOrEmpty(plugin.FeatureSourceName))
                {
                    System.Collections.IDictionary dictValues = plugin.ConnectionProperties;

                    // Changing the text raises TextChanged, which re-evaluates the Connect button.
                    this.ConnectionName = plugin.FeatureSourceName;

                    string[] paramNames = this.ConnectionPlugin.ConnectionParameterNames;
                    if (null != paramNames)
                    {
                        for (int i = 0; i < paramNames.Length; i++)
                        {
                            string strParameterName = paramNames[i];
                            // Each parameter that the connection plugin names is looked up in
                            // ConnectionProperties. A missing or null entry sets the parameter to
                            // an empty string, and a non-null entry that is not an MgFdoProperty
                            // throws InvalidCastException.
                            MgFdoProperty pProperty = (MgFdoProperty)dictValues[strParameterName];
                            if (null != pProperty)
                            {
                                this.ConnectionPlugin.SetConnectionParameter(strParameterName, pProperty.CurrentValue);
                            }
                            else
                            {
                                string strParameterValue = String.Empty;
                                this.ConnectionPlugin.SetConnectionParameter(strParameterName, strParameterValue);
                            }
                        }
                    }
                }
                else
                {
                    // New feature source: a unique name built from the plugin's prefix, and the
                    // connection plugin's default parameters.
                    this.ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
                    this.ConnectionPlugin.SetConnectionParametersToDefaults();
                }

                // Runs in both branches, so the plugin always receives the trimmed name under the
                // parameter ConnectionName.
                string strConnectionName = this.ConnectionName;
                this.ConnectionPlugin.SetConnectionParameter("ConnectionName", strConnectionName);

                GC.KeepAlive(this);
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }
 
        /// <summary>
        /// The getter returns the box text trimmed, so a name of only spaces reads as empty; the
        /// setter stores the value unchanged.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                string strConnectionName = this.textBoxConnectionName.Text.Trim();
                GC.KeepAlive(this);
                return strConnectionName;
            }
            set
            {
                this.textBoxConnectionName.Text = value;
                GC.KeepAlive(this);
            }
        }

        public IDataConnectConnectionPlugin ConnectionPlugin
        {
            get { return _pluginConnection; }
        }

        protected void InitializeControl()
        {
            this._pluginHost = new PluginHost(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication);

            // Name edits re-run EnableControls.
            this.textBoxConnectionName.TextChanged += new System.EventHandler(this.Controls_TextChanged);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Connect is enabled only when the trimmed name is non-empty and a connection plugin
        /// reports ConnectionParametersValid; with no plugin it stays disabled. Example: the name
        /// "Parcels" with invalid parameters gives false.
        /// </summary>
        protected void EnableControls()
        {
            bool bOk = false;
            if (null != this.ConnectionPlugin)
            {
                bOk = this.ConnectionPlugin.ConnectionParametersValid ? true : bOk;
            }
            this.buttonConnect.Enabled = (!String.IsNullOrEmpty(ConnectionName))
                                        && (bOk);

            GC.KeepAlive(this);
        }

        protected void Controls_TextChanged(object sender, System.EventArgs e)
        {
            this.EnableControls();
        }

        /// <summary>
        /// Opens the connection only when a data connect plugin is set and its connection is not
        /// already open; with an open connection the click does nothing.
        /// </summary>
        protected void buttonConnect_Click(object sender, System.EventArgs e)
        {
            WaitCursor pWaitCursor = null;
            IDataConnectPlugin plugin = this._plugin;

            if (null != plugin)
            {
                if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open != plugin.ConnectionState)
                {
                    OSGeo.FDO.Connections.ConnectionState eIsOpen;
                    // The wait cursor is shown for the Connect call and disposed as soon as the
                    // call returns.
                    using (pWaitCursor = new WaitCursor())
                    {
                        eIsOpen = this._plugin.Connect();
                    }
                    // On success the UI is told the name the feature source was connected under;
                    // otherwise an error is pushed and the error stack dialog is shown under the
                    // palette set title.
                    if (OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open == eIsOpen)
                    {
                        IDataConnectUI pDataConnectUI = this._plugin.DataConnectUI;
                        string strConnectionName = this.ConnectionName;
                        pDataConnectUI.ConnectedToFeatureSource(strConnectionName);
                    }
                    else
                    {
                        string strMessage = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect");
                        DataConnectUtils.PushError(strMessage);

                        string strTitle = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name");                            
                        DataConnectUtils.ShowMapErrorStackDialog(strTitle);                            
                    }
                }
                GC.KeepAlive(this);
            }
        }

        protected void PluginParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            this.EnableControls();
        }

        /// <summary>
        /// Disposes the component container, then the base control in every case.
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
        /// Minimal host: hands the AutoCAD application object to plugins and ignores
        /// ParameterValueChanged calls.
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
