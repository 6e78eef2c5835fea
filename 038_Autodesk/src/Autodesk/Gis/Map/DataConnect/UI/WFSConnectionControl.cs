/*
 * Builds a WinForms panel for a WFS connection: connection name, server, protocol version, an
 * optional proxy with port and credentials, and axis-inversion and bounding-box options. SetPlugin
 * fills the panel. For a plugin that already names a feature source it loads that source's
 * connection properties; otherwise it fills defaults for a new one. It then seeds the server MRU
 * list and recomputes whether Connect is enabled. Most public properties read and write the child
 * controls directly, while UserName, Password and RememberPassword live only in fields. Edits to
 * the name, server or proxy controls rerun EnableControls, and Return clicks Connect whenever it
 * is enabled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Configuration;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map;

using OSGeo.MapGuide;

using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class WFSConnectionControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Key under which the server combo box loads and stores its most-recently-used server
        /// entries.
        /// </summary>
        protected static string k_strRegKeyServerMRU = "\\Applications\\AcMapDataConnectUI\\Providers\\WFS\\Server";
        /// <summary>
        /// Entries added to the server list only when no saved MRU entries exist.
        /// </summary>
        protected static string[] m_sampleServices = new string[0];

        private System.Windows.Forms.Label labelServerName;
        private System.Windows.Forms.Label labelConnectionName;
        private System.Windows.Forms.TextBox textBoxConnectionName;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.ComboBox comboBoxServerName;
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.PictureBox pictureBoxShowHideProxySetting;
        private System.Windows.Forms.Label labelShowHideProxySetting;
        private System.Windows.Forms.CheckBox checkBoxUseProxySetting;
        private System.Windows.Forms.Label labelProxyServer;
        private System.Windows.Forms.TextBox textBoxProxyServer;
        private System.Windows.Forms.Label labelProxyUserName;
        private System.Windows.Forms.TextBox textBoxProxyUserName;
        private System.Windows.Forms.Label labelProxyPassword;
        private System.Windows.Forms.TextBox textBoxProxyPassword;
        private System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.ErrorProvider errorProviderPort;
        private System.Windows.Forms.Label labelPort;
        private System.Windows.Forms.ImageList imageListShowHideProxySetting;
        private System.Windows.Forms.CheckBox checkBoxInvertAxis;
        private System.Windows.Forms.CheckBox checkBoxRestrictToBBox;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Plugin supplied by SetPlugin; it stays null until then.
        /// </summary>
        protected IDataConnectPlugin _plugin;
        /// <summary>
        /// User name, password and remember flag are not bound to any control; SetPlugin fills them
        /// from the connection properties only when the plugin's remembered-password key is
        /// present.
        /// </summary>
        protected string _strUserName;
        protected string _strPassword;
        protected bool _bRememberPassword;

        #region Constructors

        /// <summary>
        /// Fields are reset before InitializeComponent so nothing reads an uninitialised credential
        /// while the designer code runs.
        /// </summary>
        public WFSConnectionControl()
        {
            _plugin = null;
            _strUserName = string.Empty;
            _strPassword = string.Empty;
            _bRememberPassword = false;

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The port error icon is anchored to the right of labelPort with 2 pixels of padding,
            // rather than to the up-down control itself.
            errorProviderPort.SetIconAlignment(labelPort, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            errorProviderPort.SetIconPadding(labelPort, 2);

            // Load the error icon in a DPI aware fashion
            HiDpi.LoadErrorIconDPIAware(errorProviderPort);

            // Every control that affects the Connect button's enabled state reruns EnableControls,
            // including the proxy check box's CheckedChanged.
            textBoxConnectionName.TextChanged += new EventHandler(Controls_TextChanged);
            comboBoxServerName.TextChanged += new EventHandler(Controls_TextChanged);
            checkBoxUseProxySetting.CheckedChanged += new EventHandler(Controls_TextChanged);
            textBoxProxyServer.TextChanged += new EventHandler(Controls_TextChanged);
            numericUpDownPort.TextChanged += new EventHandler(Controls_TextChanged);
            // A second TextChanged handler on the port control clears any pending port error as
            // soon as the text changes.
            numericUpDownPort.TextChanged += new EventHandler(numericUpDownPort_TextChanged);

            // comboBoxVersion
            comboBoxVersion.SelectedIndex = 0;
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the component container is released here; child controls are disposed by the
            // base class.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WFSConnectionControl));
            this.components = new System.ComponentModel.Container();
            this.labelServerName = new System.Windows.Forms.Label();
            this.labelConnectionName = new System.Windows.Forms.Label();
            this.textBoxConnectionName = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.comboBoxServerName = new MRUComboBox();
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelShowHideProxySetting = new System.Windows.Forms.Label();
            this.checkBoxUseProxySetting = new System.Windows.Forms.CheckBox();
            this.labelProxyServer = new System.Windows.Forms.Label();
            this.textBoxProxyServer = new System.Windows.Forms.TextBox();
            this.labelProxyUserName = new System.Windows.Forms.Label();
            this.textBoxProxyUserName = new System.Windows.Forms.TextBox();
            this.labelProxyPassword = new System.Windows.Forms.Label();
            this.textBoxProxyPassword = new System.Windows.Forms.TextBox();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.errorProviderPort = new System.Windows.Forms.ErrorProvider(this.components);
            this.labelPort = new System.Windows.Forms.Label();
            this.pictureBoxShowHideProxySetting = new System.Windows.Forms.PictureBox();
            this.checkBoxInvertAxis = new System.Windows.Forms.CheckBox();
            this.checkBoxRestrictToBBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxShowHideProxySetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPort)).BeginInit();
            this.SuspendLayout();
            // labelServerName
            resources.ApplyResources(this.labelServerName, "labelServerName");
            this.labelServerName.Name = "labelServerName";
            // labelConnectionName
            resources.ApplyResources(this.labelConnectionName, "labelConnectionName");
            this.labelConnectionName.Name = "labelConnectionName";
            // textBoxConnectionName
            resources.ApplyResources(this.textBoxConnectionName, "textBoxConnectionName");
            this.textBoxConnectionName.Name = "textBoxConnectionName";
            // buttonConnect
            resources.ApplyResources(this.buttonConnect, "buttonConnect");
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // comboBoxServerName
            resources.ApplyResources(this.comboBoxServerName, "comboBoxServerName");
            this.comboBoxServerName.FormattingEnabled = true;
            this.comboBoxServerName.Name = "comboBoxServerName";
            // comboBoxVersion
            resources.ApplyResources(this.comboBoxVersion, "comboBoxVersion");
            this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Items.AddRange(new object[] {
            resources.GetString("comboBoxVersion.Items"),
            resources.GetString("comboBoxVersion.Items1"),
            resources.GetString("comboBoxVersion.Items2"),
            resources.GetString("comboBoxVersion.Items3")});
            this.comboBoxVersion.Name = "comboBoxVersion";
            // labelVersion
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // labelShowHideProxySetting
            resources.ApplyResources(this.labelShowHideProxySetting, "labelShowHideProxySetting");
            this.labelShowHideProxySetting.Name = "labelShowHideProxySetting";
            this.labelShowHideProxySetting.Text = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("WMS.ProxySetting.ShowHideProxySetting.Show");
            // checkBoxUseProxySetting
            resources.ApplyResources(this.checkBoxUseProxySetting, "checkBoxUseProxySetting");
            this.checkBoxUseProxySetting.Name = "checkBoxUseProxySetting";
            this.checkBoxUseProxySetting.UseVisualStyleBackColor = true;
            this.checkBoxUseProxySetting.CheckedChanged += new System.EventHandler(this.checkBoxUseProxySetting_CheckedChanged);
            // checkBoxInvertAxis
            resources.ApplyResources(this.checkBoxInvertAxis, "checkBoxInvertAxis");
            this.checkBoxInvertAxis.Name = "checkBoxInvertAxis";
            this.checkBoxInvertAxis.UseVisualStyleBackColor = true;
            this.checkBoxInvertAxis.CheckedChanged += new System.EventHandler(this.checkBoxInvertAxis_CheckedChanged);
            // checkBoxRestrictToBBox
            resources.ApplyResources(this.checkBoxRestrictToBBox, "checkBoxRestrictToBBox");
            this.checkBoxRestrictToBBox.Name = "checkBoxRestrictToBBox";
            this.checkBoxRestrictToBBox.UseVisualStyleBackColor = true;
            this.checkBoxRestrictToBBox.CheckedChanged += new System.EventHandler(this.checkBoxRestrictToBBox_CheckedChanged);
            // labelProxyServer
            resources.ApplyResources(this.labelProxyServer, "labelProxyServer");
            this.labelProxyServer.Name = "labelProxyServer";
            // textBoxProxyServer
            resources.ApplyResources(this.textBoxProxyServer, "textBoxProxyServer");
            this.textBoxProxyServer.Name = "textBoxProxyServer";
            this.textBoxProxyServer.Text = ProxyServer;
            this.textBoxProxyServer.Enabled = false;
            // labelProxyUserName
            resources.ApplyResources(this.labelProxyUserName, "labelProxyUserName");
            this.labelProxyUserName.Name = "labelProxyUserName";
            // textBoxProxyUserName
            resources.ApplyResources(this.textBoxProxyUserName, "textBoxProxyUserName");
            this.textBoxProxyUserName.Name = "textBoxProxyUserName";
            this.textBoxProxyUserName.Text = ProxyUserName;
            this.textBoxProxyUserName.Enabled = false;
            // labelProxyPassword
            resources.ApplyResources(this.labelProxyPassword, "labelProxyPassword");
            this.labelProxyPassword.Name = "labelProxyPassword";
            // textBoxProxyPassword
            resources.ApplyResources(this.textBoxProxyPassword, "textBoxProxyPassword");
            this.textBoxProxyPassword.Name = "textBoxProxyPassword";
            this.textBoxProxyPassword.UseSystemPasswordChar = true;
            this.textBoxProxyPassword.Text = ProxyPassword;
            this.textBoxProxyPassword.Enabled = false;
            // labelPort
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            // numericUpDownPort
            resources.ApplyResources(this.numericUpDownPort, "numericUpDownPort");
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numericUpDownPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPort.Text = ProxyPort;
            this.numericUpDownPort.Enabled = false;
            // errorProviderPort
            this.errorProviderPort.ContainerControl = this;
            // imageListShowHideProxySetting
            this.imageListShowHideProxySetting = new System.Windows.Forms.ImageList();
            this.imageListShowHideProxySetting.ImageSize = new System.Drawing.Size(Convert.ToInt32((HiDpi.GetMonitorDpiXScale(IntPtr.Zero) * 32)), Convert.ToInt32((HiDpi.GetMonitorDpiXScale(IntPtr.Zero) * 17)));

            String strBitmap1 = "Collapsed32";
            System.Drawing.Image img1 = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(UIRes.ResourceMgr.Instance.ResourceManager, strBitmap1, UIRes.ResourceMgr.Instance.CultureInfo, false);
            String strBitmap2 = "Expanded32";
            System.Drawing.Image img2 = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(UIRes.ResourceMgr.Instance.ResourceManager, strBitmap2, UIRes.ResourceMgr.Instance.CultureInfo, false);
            this.imageListShowHideProxySetting.Images.Add(img1);
            this.imageListShowHideProxySetting.Images.Add(img2);
            // pictureBoxShowHideProxySetting
            this.pictureBoxShowHideProxySetting.Size = new Size(Convert.ToInt32((HiDpi.GetMonitorDpiXScale(IntPtr.Zero) * 16)), Convert.ToInt32((HiDpi.GetMonitorDpiXScale(IntPtr.Zero) * 17)));
            resources.ApplyResources(this.pictureBoxShowHideProxySetting, "pictureBoxShowHideProxySetting");
            this.pictureBoxShowHideProxySetting.Name = "pictureBoxShowHideProxySetting";
            this.pictureBoxShowHideProxySetting.TabStop = false;
            this.pictureBoxShowHideProxySetting.Click += new System.EventHandler(this.pictureBoxShowHideProxySetting_Click);
            SwitchShowHideProxySetting();
            // WFSConnectionControl
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.labelVersion);               
            this.Controls.Add(this.comboBoxVersion);
            this.Controls.Add(this.comboBoxServerName);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxConnectionName);
            this.Controls.Add(this.labelConnectionName);
            this.Controls.Add(this.labelServerName);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.pictureBoxShowHideProxySetting);
            this.Controls.Add(this.numericUpDownPort);
            this.Controls.Add(this.textBoxProxyPassword);
            this.Controls.Add(this.labelProxyPassword);
            this.Controls.Add(this.textBoxProxyUserName);
            this.Controls.Add(this.labelProxyUserName);
            this.Controls.Add(this.textBoxProxyServer);
            this.Controls.Add(this.labelProxyServer);                
            this.Controls.Add(this.checkBoxUseProxySetting);
            this.Controls.Add(this.checkBoxInvertAxis);
            this.Controls.Add(this.checkBoxRestrictToBBox);
            this.Controls.Add(this.labelShowHideProxySetting);
            this.MinimumSize = new System.Drawing.Size(200, 360);
            this.Name = "WFSConnectionControl";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxShowHideProxySetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Throws ArgumentNullException for a null plugin before any state is touched. A non-empty
        /// FeatureSourceName means an existing connection is being edited. Each expected property
        /// is looked up by key, and a missing key yields an empty string. Proxy values are written
        /// to the controls even when the proxy is off.
        /// </summary>
        public void SetPlugin(IDataConnectPlugin plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException();
            }

            _plugin = plugin;

            IDictionary mgConnectionProperties;
            if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
            {
                // Editing an existing connection

                mgConnectionProperties = plugin.ConnectionProperties;

                // Connection Name
                ConnectionName = plugin.FeatureSourceName;

                // Server Name
                if (mgConnectionProperties["FeatureServer"] != null)
                {
                    // Connection property entries are MgFdoProperty objects; CurrentValue holds
                    // the stored string.
                    ServerName = ((MgFdoProperty)mgConnectionProperties["FeatureServer"]).CurrentValue;
                }
                else
                {
                    ServerName = string.Empty;
                };

                // Remember Password
                if (mgConnectionProperties[plugin.PasswordRememberedParameterKey] != null)
                {
                    // User Name
                    if (mgConnectionProperties["Username"] != null)
                    {
                        // Credentials are loaded only when the plugin's remembered-password key
                        // exists; otherwise they are cleared and RememberPassword is false.
                        UserName = ((MgFdoProperty)mgConnectionProperties["Username"]).CurrentValue;
                    }
                    else
                    {
                        UserName = string.Empty;
                    };

                    // Password
                    if (mgConnectionProperties["Password"] != null)
                    {
                        Password = ((MgFdoProperty)mgConnectionProperties["Password"]).CurrentValue;
                    }
                    else
                    {
                        Password = string.Empty;
                    };

                    RememberPassword = true;
                }
                else
                {
                    UserName = string.Empty;
                    Password = string.Empty;
                    RememberPassword = false;
                }

                // Proxy Setting
                bool bFillProxySetting = false;
                if (mgConnectionProperties["ProxyServerName"] != null)
                {
                    ProxyServer = ((MgFdoProperty)mgConnectionProperties["ProxyServerName"]).CurrentValue;
                    // The text box is tested instead of the ProxyServer getter, because the getter
                    // returns empty while the check box is still unchecked at this point.
                    if (!string.IsNullOrEmpty(textBoxProxyServer.Text))
                    {
                        bFillProxySetting = true;
                    }
                }
                else
                {
                    ProxyServer = string.Empty;
                };
                if (mgConnectionProperties["ProxyServerPort"] != null)
                {
                    ProxyPort = ((MgFdoProperty)mgConnectionProperties["ProxyServerPort"]).CurrentValue;
                }
                else
                {
                    ProxyPort = string.Empty;
                };
                if (mgConnectionProperties["ProxyServerUserName"] != null)
                {
                    ProxyUserName = ((MgFdoProperty)mgConnectionProperties["ProxyServerUserName"]).CurrentValue;
                }
                else
                {
                    ProxyUserName = string.Empty;
                };
                if (mgConnectionProperties["ProxyServerPassword"] != null)
                {
                    ProxyPassword = ((MgFdoProperty)mgConnectionProperties["ProxyServerPassword"]).CurrentValue;
                }
                else
                {
                    ProxyPassword = string.Empty;
                };
                // SwitchShowHideProxySetting is called only when the check box's visibility
                // disagrees with whether a proxy server was found, so the section ends up shown
                // for a stored proxy and hidden otherwise.
                if (bFillProxySetting)
                {
                    checkBoxUseProxySetting.Checked = true;
                    if (!checkBoxUseProxySetting.Visible)
                    {
                        SwitchShowHideProxySetting();
                    }
                }
                else
                {
                    checkBoxUseProxySetting.Checked = false;
                    if (checkBoxUseProxySetting.Visible)
                    {
                        SwitchShowHideProxySetting();
                    }
                }

                // Invert Axis
                if (mgConnectionProperties["InvertAxis"] != null)
                {
                    string strValue = ((MgFdoProperty)mgConnectionProperties["InvertAxis"]).CurrentValue;
                    // The comparison is exact and case-sensitive against "True": a stored "True"
                    // checks the box, while "true" or "1" leaves it unchecked. A missing key
                    // leaves the box unchanged.
                    InvertAxis = strValue.Equals(Boolean.TrueString);
                }

                // Restrict To Bounding Box
                if (mgConnectionProperties["RestrictToBBox"] != null)
                {
                    string strValue = ((MgFdoProperty)mgConnectionProperties["RestrictToBBox"]).CurrentValue;
                    RestrictToBBox = strValue.Equals(Boolean.TrueString);
                }
            }
            else
            {
                // Creating a new connection

                // Connection Name
                ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);

                // Server Name
                ServerName = string.Empty;

                // Remember Password
                UserName = string.Empty;
                Password = string.Empty;
                RememberPassword = false;

                // Invert Axis
                InvertAxis = false;

                // Restrict To Bounding Box
                RestrictToBBox = true;

                // Default Proxy Setting
                ProcessDefaultProxySetting();
                // Default proxy values are loaded into the boxes but the check box is left
                // unchecked, so the proxy getters still return empty until the user opts in.
                checkBoxUseProxySetting.Checked = false;
                if (checkBoxUseProxySetting.Visible)
                {
                    SwitchShowHideProxySetting();
                }
            }

            // Sample Service URLs
            MRUComboBox mruServer = (MRUComboBox)(comboBoxServerName);
            if (mruServer != null)
            {
                // Saved server entries are loaded first. Only if none exist is the list seeded
                // from m_sampleServices and stored back. The selection is then cleared so the
                // server box is not prefilled.
                mruServer.LoadMRUItems(k_strRegKeyServerMRU);
                if (mruServer.Items.Count <= 0)
                {
                    for (int ii = 0; ii < m_sampleServices.Length; ii++)
                    {
                        mruServer.AddString(m_sampleServices[ii]);
                    }
                    mruServer.StoreMRUItems(k_strRegKeyServerMRU);
                    mruServer.SelectedIndex = -1;
                }
            }

            // Control settings
            EnableControls();
        }
        #endregion //Public Methods

        #region Public Properties

        /// <summary>
        /// The getter trims surrounding whitespace but the setter stores the value as given, so
        /// reading back can differ from what was written.
        /// </summary>
        public string ConnectionName
        {
            get
            {
                return textBoxConnectionName.Text.Trim();
            }
            set
            {
                textBoxConnectionName.Text = value;
            }
        }

        public string ServerName
        {
            get
            {
                return comboBoxServerName.Text.Trim();
            }
            set
            {
                comboBoxServerName.Text = value;
            }
        }

        /// <summary>
        /// Backed only by _strUserName; no control shows it.
        /// </summary>
        public string UserName
        {
            get
            {
                return _strUserName;
            }
            set
            {
                if (_strUserName != value)
                {
                    _strUserName = value;
                }
            }
        }

        public string Password
        {
            get
            {
                return _strPassword;
            }
            set
            {
                if (_strPassword != value)
                {
                    _strPassword = value;
                }
            }
        }

        public bool RememberPassword
        {
            get
            {
                return _bRememberPassword;
            }
            set
            {
                _bRememberPassword = value;
            }
        }

        /// <summary>
        /// Index 0 is the first item added in InitializeComponent. For that item the getter returns
        /// the resource string "WFS.LatestVersion" instead of the item's text; any other selection
        /// returns its trimmed display text.
        /// </summary>
        public string Version
        {
            get
            {
                if (comboBoxVersion.SelectedIndex == 0)
                {
                    return Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.GetString("WFS.LatestVersion");
                }
                else
                {
                    return comboBoxVersion.Text.Trim();
                }
            }
            set
            {
                comboBoxVersion.Text = value;
            }
        }

        /// <summary>
        /// Each proxy getter returns empty while the proxy check box is unchecked, whatever the box
        /// holds. The setters always write the box, so a written value can read back as empty.
        /// </summary>
        public string ProxyServer
        {
            get
            {
                if (checkBoxUseProxySetting.Checked)
                {
                    return textBoxProxyServer.Text.Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                textBoxProxyServer.Text = value;
            }
        }

        /// <summary>
        /// The port is exchanged as the up-down control's text, not its numeric Value, so an empty
        /// stored port stays an empty string.
        /// </summary>
        public string ProxyPort
        {
            get
            {
                if (checkBoxUseProxySetting.Checked)
                {
                    return numericUpDownPort.Text.Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                numericUpDownPort.Text = value;
            }
        }

        public string ProxyUserName
        {
            get
            {
                if (checkBoxUseProxySetting.Checked)
                {
                    return textBoxProxyUserName.Text.Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                textBoxProxyUserName.Text = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                if (checkBoxUseProxySetting.Checked)
                {
                    return textBoxProxyPassword.Text.Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                textBoxProxyPassword.Text = value;
            }
        }

        public bool InvertAxis
        {
            get
            {
                return checkBoxInvertAxis.Checked;
            }
            set
            {
                checkBoxInvertAxis.Checked = value;
            }
        }

        public bool RestrictToBBox
        {
            get
            {
                return checkBoxRestrictToBBox.Checked;
            }
            set
            {
                checkBoxRestrictToBBox.Checked = value;
            }
        }

        /// <summary>
        /// True only for index 0; no selection (index -1) or any later item returns false.
        /// </summary>
        public bool IsVersionDefault
        {
            get
            { 
                if (comboBoxVersion.SelectedIndex == 0)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion //Public Properties

        #region Protected Methods
        /// <summary>
        /// Connect is enabled only when the connection name and server are non-blank and, if the
        /// proxy is on, both proxy server and port are non-blank. For example, with the proxy
        /// checked and a server typed but the port blank, the button stays disabled; unchecking the
        /// proxy enables it.
        /// </summary>
        protected void EnableControls()
        {
            buttonConnect.Enabled = !string.IsNullOrEmpty(ConnectionName) &&
                                    !string.IsNullOrEmpty(ServerName) &&
                                    (!checkBoxUseProxySetting.Checked || (!string.IsNullOrEmpty(ProxyServer) && !string.IsNullOrEmpty(ProxyPort)));
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Return acts as a shortcut for Connect only while the button is enabled; returning
            // true consumes the key so the parent form does not also handle it.
            if (((keyData == Keys.Return) && (buttonConnect.Enabled)))
            {
                buttonConnect.PerformClick();
                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected void Controls_TextChanged(object sender, EventArgs e)
        {
            EnableControls();
        }

        protected void numericUpDownPort_TextChanged(object sender, System.EventArgs e)
        {
            errorProviderPort.SetError(labelPort, string.Empty);
        }

        protected void pictureBoxShowHideProxySetting_Click(object sender, System.EventArgs e)
        {
            SwitchShowHideProxySetting();
        }

        /// <summary>
        /// The four proxy inputs are enabled or disabled together to match the check box. Connect's
        /// state is refreshed by Controls_TextChanged, which is also attached to this event.
        /// </summary>
        protected void checkBoxUseProxySetting_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBoxUseProxySetting.Checked)
            {
                textBoxProxyServer.Enabled = true;
                numericUpDownPort.Enabled = true;
                textBoxProxyUserName.Enabled = true;
                textBoxProxyPassword.Enabled = true;
            }
            else
            {
                textBoxProxyServer.Enabled = false;
                numericUpDownPort.Enabled = false;
                textBoxProxyUserName.Enabled = false;
                textBoxProxyPassword.Enabled = false;
            }
        }

        protected void checkBoxInvertAxis_CheckedChanged(object sender, System.EventArgs e)
        {
            InvertAxis = checkBoxInvertAxis.Checked;
        }

        protected void checkBoxRestrictToBBox_CheckedChanged(object sender, System.EventArgs e)
        {
            RestrictToBBox = checkBoxRestrictToBBox.Checked;
        }

        /// <summary>
        /// Defaults are tried in order: the most recent proxy settings fill all four boxes. Failing
        /// that, the IE proxy settings supply server and port with empty credentials. Otherwise
        /// every box is cleared. Each assignment fires TextChanged, which reruns EnableControls.
        /// </summary>
        protected void ProcessDefaultProxySetting()
        {
            string strProxyServer = null;
            string strProxyPort = null;
            string strProxyUserName = null;
            string strProxyPassword = null;

            if (DataConnectUtils.GetRecentProxySettings(ref strProxyServer, ref strProxyPort, ref strProxyUserName, ref strProxyPassword))
            {
                textBoxProxyServer.Text = strProxyServer;
                numericUpDownPort.Text = strProxyPort;
                textBoxProxyUserName.Text = strProxyUserName;
                textBoxProxyPassword.Text = strProxyPassword;
            }
            else if (DataConnectUtils.GetIEProxySettings(ref strProxyServer, ref strProxyPort))
            {
                textBoxProxyServer.Text = strProxyServer;
                numericUpDownPort.Text = strProxyPort;
                textBoxProxyUserName.Text = String.Empty;
                textBoxProxyPassword.Text = String.Empty;
            }
            else
            {
                textBoxProxyServer.Text = String.Empty;
                numericUpDownPort.Text = String.Empty;
                textBoxProxyUserName.Text = String.Empty;
                textBoxProxyPassword.Text = String.Empty;
            }
        }

        /// <summary>
        /// Writes the four boxes directly without touching the check box, so the getters report the
        /// values only once the proxy is turned on.
        /// </summary>
        protected void FillProxySetting(string proxyServer, string proxyPort, string proxyUserName, string proxyPassword)
        {
            textBoxProxyServer.Text = proxyServer;
            numericUpDownPort.Text = proxyPort;
            textBoxProxyUserName.Text = proxyUserName;
            textBoxProxyPassword.Text = proxyPassword;
        }
        #endregion //Protected Methods
    }
}
