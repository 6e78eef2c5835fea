/*
 * A WinForms user control that collects a WMS connection: name, server, protocol version and
 * optional proxy server, port and credentials. SetPlugin fills the fields from an existing
 * connection's properties or from defaults, loads the server MRU list from the registry key
 * returned by GetRegKeyServerMRU, and then sets the Connect button state. Text and check changes
 * are routed through Controls_TextChanged to EnableControls, which enables Connect only when the
 * required fields are filled. The proxy getters return empty strings while the proxy check box is
 * unchecked. UserName, Password and RememberPassword live in fields, not in controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI;

public partial class WMSConnectionControl : System.Windows.Forms.UserControl
{
    protected IDataConnectPlugin _plugin;

    protected string _strUserName;

    protected string _strPassword;

    protected bool _bRememberPassword;

    /// <summary>
    /// Server MRU registry subkey; base code reads it only through the virtual GetRegKeyServerMRU,
    /// so a subclass can swap it.
    /// </summary>
    protected static string k_strRegKeyServerMRU = "\\Applications\\AcMapDataConnectUI\\Providers\\WMS\\Server";

    /// <summary>
    /// Entries seeded into the server list when its MRU list is empty; with an empty array nothing
    /// is added.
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

    private System.ComponentModel.Container components;

    public string ConnectionName
    {
        get
        {
            string result = textBoxConnectionName.Text.Trim();
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            textBoxConnectionName.Text = value;
            GC.KeepAlive(this);
        }
    }

    public string ServerName
    {
        get
        {
            string result = comboBoxServerName.Text.Trim();
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            comboBoxServerName.Text = value;
            GC.KeepAlive(this);
        }
    }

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
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        get
        {
            return _bRememberPassword;
        }
        [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        set
        {
            _bRememberPassword = value;
        }
    }

    public string Version
    {
        get
        {
            // Index 0 stands for "latest" and yields the resource string WMS.LatestVersion instead
            // of the displayed item text.
            if (comboBoxVersion.SelectedIndex == 0)
            {
                UIRes.ResourceMgr instance = UIRes.ResourceMgr.Instance;
                string key = "WMS.LatestVersion";
                string @string = instance.GetString(key);
                GC.KeepAlive(this);
                return @string;
            }
            string result = comboBoxVersion.Text.Trim();
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            comboBoxVersion.Text = value;
            GC.KeepAlive(this);
        }
    }

    public string ProxyServer
    {
        get
        {
            // Empty while the proxy check box is unchecked, even if the box still holds text; the
            // same gating applies to the other proxy getters.
            string result = ((!checkBoxUseProxySetting.Checked) ? string.Empty : textBoxProxyServer.Text.Trim());
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            textBoxProxyServer.Text = value;
            GC.KeepAlive(this);
        }
    }

    public string ProxyPort
    {
        get
        {
            string result = ((!checkBoxUseProxySetting.Checked) ? string.Empty : numericUpDownPort.Text.Trim());
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            numericUpDownPort.Text = value;
            GC.KeepAlive(this);
        }
    }

    public string ProxyUserName
    {
        get
        {
            string result = ((!checkBoxUseProxySetting.Checked) ? string.Empty : textBoxProxyUserName.Text.Trim());
            GC.KeepAlive(this);
            return result;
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
            string result = ((!checkBoxUseProxySetting.Checked) ? string.Empty : textBoxProxyPassword.Text.Trim());
            GC.KeepAlive(this);
            return result;
        }
        set
        {
            textBoxProxyPassword.Text = value;
            GC.KeepAlive(this);
        }
    }

    public WMSConnectionControl()
    {
        _plugin = null;
        _strUserName = string.Empty;
        _strPassword = string.Empty;
        _bRememberPassword = false;
        // If any setup step throws, the finally disposes the half-built control before the
        // exception propagates.
        bool initialized = false;
        try
        {
            InitializeComponent();
            errorProviderPort.SetIconAlignment(labelPort, ErrorIconAlignment.MiddleRight);
            errorProviderPort.SetIconPadding(labelPort, 2);
            Autodesk.Gis.Map.HiPPI.HiDpi.LoadErrorIconDPIAware(errorProviderPort);
            // Each of these inputs affects whether Connect is enabled, so each reruns
            // EnableControls; the proxy user name and password boxes are not hooked because they
            // play no part in that test.
            textBoxConnectionName.TextChanged += Controls_TextChanged;
            comboBoxServerName.TextChanged += Controls_TextChanged;
            checkBoxUseProxySetting.CheckedChanged += Controls_TextChanged;
            textBoxProxyServer.TextChanged += Controls_TextChanged;
            numericUpDownPort.TextChanged += Controls_TextChanged;
            // Port edits also clear the error icon next to labelPort.
            numericUpDownPort.TextChanged += numericUpDownPort_TextChanged;
            // Starts on the "latest" entry, which the Version getter maps to the resource string.
            comboBoxVersion.SelectedIndex = 0;
            comboBoxVersion.TabIndex = 10;
            // DropDownList forbids free typing, so Version returns either a listed entry or the
            // latest-version string.
            comboBoxVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            GC.KeepAlive(this);
            initialized = true;
        }
        finally
        {
            if (!initialized)
            {
                base.Dispose(true);
            }
        }
    }

    private void DisposeComponents()
    {
        components?.Dispose();
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Builds the child controls from resources. The version list gets five resource entries and
    /// the port is limited to 1..999999. The proxy boxes start disabled and are filled through the
    /// getters, which return empty here because the check box starts unchecked. Icon sizes scale
    /// with the monitor DPI; at scale 1.5 the 32x17 image size becomes 48x26, since
    /// Convert.ToInt32(25.5) rounds to the even 26. It then calls SwitchShowHideProxySetting once
    /// before the controls are added.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(WMSConnectionControl));
        components = new global::System.ComponentModel.Container();
        labelServerName = new global::System.Windows.Forms.Label();
        labelConnectionName = new global::System.Windows.Forms.Label();
        textBoxConnectionName = new global::System.Windows.Forms.TextBox();
        buttonConnect = new global::System.Windows.Forms.Button();
        comboBoxServerName = new MRUComboBox();
        comboBoxVersion = new global::System.Windows.Forms.ComboBox();
        labelVersion = new global::System.Windows.Forms.Label();
        labelShowHideProxySetting = new global::System.Windows.Forms.Label();
        checkBoxUseProxySetting = new global::System.Windows.Forms.CheckBox();
        labelProxyServer = new global::System.Windows.Forms.Label();
        textBoxProxyServer = new global::System.Windows.Forms.TextBox();
        labelProxyUserName = new global::System.Windows.Forms.Label();
        textBoxProxyUserName = new global::System.Windows.Forms.TextBox();
        labelProxyPassword = new global::System.Windows.Forms.Label();
        textBoxProxyPassword = new global::System.Windows.Forms.TextBox();
        numericUpDownPort = new global::System.Windows.Forms.NumericUpDown();
        errorProviderPort = new global::System.Windows.Forms.ErrorProvider(components);
        labelPort = new global::System.Windows.Forms.Label();
        pictureBoxShowHideProxySetting = new global::System.Windows.Forms.PictureBox();
        ((global::System.ComponentModel.ISupportInitialize)numericUpDownPort).BeginInit();
        ((global::System.ComponentModel.ISupportInitialize)pictureBoxShowHideProxySetting).BeginInit();
        ((global::System.ComponentModel.ISupportInitialize)errorProviderPort).BeginInit();
        SuspendLayout();
        componentResourceManager.ApplyResources(labelServerName, "labelServerName");
        labelServerName.Name = "labelServerName";
        componentResourceManager.ApplyResources(labelConnectionName, "labelConnectionName");
        labelConnectionName.Name = "labelConnectionName";
        componentResourceManager.ApplyResources(textBoxConnectionName, "textBoxConnectionName");
        textBoxConnectionName.Name = "textBoxConnectionName";
        componentResourceManager.ApplyResources(buttonConnect, "buttonConnect");
        buttonConnect.Name = "buttonConnect";
        buttonConnect.UseVisualStyleBackColor = true;
        buttonConnect.Click += new global::System.EventHandler(buttonConnect_Click);
        componentResourceManager.ApplyResources(comboBoxServerName, "comboBoxServerName");
        comboBoxServerName.FormattingEnabled = true;
        comboBoxServerName.Name = "comboBoxServerName";
        componentResourceManager.ApplyResources(comboBoxVersion, "comboBoxVersion");
        comboBoxVersion.FormattingEnabled = true;
        object[] items = new object[5]
        {
            componentResourceManager.GetString("comboBoxVersion.Items"),
            componentResourceManager.GetString("comboBoxVersion.Items1"),
            componentResourceManager.GetString("comboBoxVersion.Items2"),
            componentResourceManager.GetString("comboBoxVersion.Items3"),
            componentResourceManager.GetString("comboBoxVersion.Items4")
        };
        comboBoxVersion.Items.AddRange(items);
        comboBoxVersion.Name = "comboBoxVersion";
        componentResourceManager.ApplyResources(labelVersion, "labelVersion");
        labelVersion.Name = "labelVersion";
        componentResourceManager.ApplyResources(labelShowHideProxySetting, "labelShowHideProxySetting");
        labelShowHideProxySetting.Name = "labelShowHideProxySetting";
        global::System.Windows.Forms.Label label = labelShowHideProxySetting;
        Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr instance = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance;
        string key = "WMS.ProxySetting.ShowHideProxySetting.Show";
        label.Text = instance.GetString(key);
        componentResourceManager.ApplyResources(checkBoxUseProxySetting, "checkBoxUseProxySetting");
        checkBoxUseProxySetting.Name = "checkBoxUseProxySetting";
        checkBoxUseProxySetting.UseVisualStyleBackColor = true;
        checkBoxUseProxySetting.CheckedChanged += new global::System.EventHandler(checkBoxUseProxySetting_CheckedChanged);
        componentResourceManager.ApplyResources(labelProxyServer, "labelProxyServer");
        labelProxyServer.Name = "labelProxyServer";
        componentResourceManager.ApplyResources(textBoxProxyServer, "textBoxProxyServer");
        textBoxProxyServer.Name = "textBoxProxyServer";
        textBoxProxyServer.Text = ProxyServer;
        textBoxProxyServer.Enabled = false;
        componentResourceManager.ApplyResources(labelProxyUserName, "labelProxyUserName");
        labelProxyUserName.Name = "labelProxyUserName";
        componentResourceManager.ApplyResources(textBoxProxyUserName, "textBoxProxyUserName");
        textBoxProxyUserName.Name = "textBoxProxyUserName";
        textBoxProxyUserName.Text = ProxyUserName;
        textBoxProxyUserName.Enabled = false;
        componentResourceManager.ApplyResources(labelProxyPassword, "labelProxyPassword");
        labelProxyPassword.Name = "labelProxyPassword";
        componentResourceManager.ApplyResources(textBoxProxyPassword, "textBoxProxyPassword");
        textBoxProxyPassword.Name = "textBoxProxyPassword";
        textBoxProxyPassword.UseSystemPasswordChar = true;
        textBoxProxyPassword.Text = ProxyPassword;
        textBoxProxyPassword.Enabled = false;
        componentResourceManager.ApplyResources(labelPort, "labelPort");
        labelPort.Name = "labelPort";
        componentResourceManager.ApplyResources(numericUpDownPort, "numericUpDownPort");
        numericUpDownPort.Name = "numericUpDownPort";
        numericUpDownPort.Maximum = new decimal(new int[4] { 999999, 0, 0, 0 });
        numericUpDownPort.Minimum = new decimal(new int[4] { 1, 0, 0, 0 });
        numericUpDownPort.Text = ProxyPort;
        numericUpDownPort.Enabled = false;
        errorProviderPort.ContainerControl = this;
        global::System.Windows.Forms.ImageList imageList = new global::System.Windows.Forms.ImageList();
        imageListShowHideProxySetting = imageList;
        global::System.Windows.Forms.ImageList imageList2 = imageList;
        int width = global::System.Convert.ToInt32(Autodesk.Gis.Map.HiPPI.HiDpi.GetMonitorDpiXScale(global::System.IntPtr.Zero) * 32.0);
        int height = global::System.Convert.ToInt32(Autodesk.Gis.Map.HiPPI.HiDpi.GetMonitorDpiXScale(global::System.IntPtr.Zero) * 17.0);
        imageList2.ImageSize = new global::System.Drawing.Size(width, height);
        System.Globalization.CultureInfo cultureInfo = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.CultureInfo;
        string imageName = "Collapsed32";
        global::System.Drawing.Image image = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.ResourceManager, imageName, cultureInfo, fShowErrorMessage: false);
        System.Globalization.CultureInfo cultureInfo2 = Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.CultureInfo;
        string imageName2 = "Expanded32";
        global::System.Drawing.Image image2 = AcMapThemeUtilMgd.AcMapTifImage.LoadFromResourceThemeAware(Autodesk.Gis.Map.DataConnect.UI.UIRes.ResourceMgr.Instance.ResourceManager, imageName2, cultureInfo2, fShowErrorMessage: false);
        imageListShowHideProxySetting.Images.Add(image);
        imageListShowHideProxySetting.Images.Add(image2);
        global::System.Windows.Forms.PictureBox obj = pictureBoxShowHideProxySetting;
        width = global::System.Convert.ToInt32(Autodesk.Gis.Map.HiPPI.HiDpi.GetMonitorDpiXScale(global::System.IntPtr.Zero) * 16.0);
        height = global::System.Convert.ToInt32(Autodesk.Gis.Map.HiPPI.HiDpi.GetMonitorDpiXScale(global::System.IntPtr.Zero) * 17.0);
        obj.Size = new global::System.Drawing.Size(width, height);
        componentResourceManager.ApplyResources(pictureBoxShowHideProxySetting, "pictureBoxShowHideProxySetting");
        pictureBoxShowHideProxySetting.Name = "pictureBoxShowHideProxySetting";
        pictureBoxShowHideProxySetting.TabStop = false;
        pictureBoxShowHideProxySetting.Click += new global::System.EventHandler(pictureBoxShowHideProxySetting_Click);
        SwitchShowHideProxySetting();
        componentResourceManager.ApplyResources(this, "$this");
        global::System.Drawing.SizeF autoScaleDimensions = new global::System.Drawing.SizeF(96f, 96f);
        base.AutoScaleDimensions = autoScaleDimensions;
        base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
        Controls.Add(labelVersion);
        Controls.Add(comboBoxVersion);
        Controls.Add(comboBoxServerName);
        Controls.Add(buttonConnect);
        Controls.Add(textBoxConnectionName);
        Controls.Add(labelConnectionName);
        Controls.Add(labelServerName);
        Controls.Add(labelPort);
        Controls.Add(pictureBoxShowHideProxySetting);
        Controls.Add(numericUpDownPort);
        Controls.Add(textBoxProxyPassword);
        Controls.Add(labelProxyPassword);
        Controls.Add(textBoxProxyUserName);
        Controls.Add(labelProxyUserName);
        Controls.Add(textBoxProxyServer);
        Controls.Add(labelProxyServer);
        Controls.Add(checkBoxUseProxySetting);
        Controls.Add(labelShowHideProxySetting);
        MinimumSize = new global::System.Drawing.Size(200, 360);
        Name = "WMSConnectionControl";
        ((global::System.ComponentModel.ISupportInitialize)numericUpDownPort).EndInit();
        ((global::System.ComponentModel.ISupportInitialize)pictureBoxShowHideProxySetting).EndInit();
        ((global::System.ComponentModel.ISupportInitialize)errorProviderPort).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    public void SetPlugin(IDataConnectPlugin plugin)
    {
        if (null == plugin)
        {
            // A null plugin is rejected before any field changes.
            throw new global::System.ArgumentNullException();
        }
        _plugin = plugin;
        string providerName = plugin.ProviderName;
        // For this provider name the version list shrinks to the single fifth resource entry,
        // which is then selected.
        if (providerName.Equals("Autodesk.WMTS.4.2"))
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(WMSConnectionControl));
            comboBoxVersion.Items.Clear();
            System.Windows.Forms.ComboBox.ObjectCollection items = comboBoxVersion.Items;
            string @string = componentResourceManager.GetString("comboBoxVersion.Items4");
            items.Add(@string);
            comboBoxVersion.SelectedIndex = 0;
        }
        // A non-empty FeatureSourceName means an existing connection is being edited, so its
        // stored properties are copied in. Otherwise a new unique name and defaults are generated.
        if (!string.IsNullOrEmpty(plugin.FeatureSourceName))
        {
            System.Collections.IDictionary connectionProperties = plugin.ConnectionProperties;
            ConnectionName = plugin.FeatureSourceName;
            if (connectionProperties["FeatureServer"] != null)
            {
                ServerName = ((MgFdoProperty)connectionProperties["FeatureServer"]).CurrentValue;
            }
            else
            {
                ServerName = string.Empty;
            }
            // Credentials are restored only when the remembered-password key is present; otherwise
            // they are cleared and RememberPassword is false.
            if (connectionProperties[plugin.PasswordRememberedParameterKey] != null)
            {
                if (connectionProperties["Username"] != null)
                {
                    UserName = ((MgFdoProperty)connectionProperties["Username"]).CurrentValue;
                }
                else
                {
                    UserName = string.Empty;
                }
                if (connectionProperties["Password"] != null)
                {
                    Password = ((MgFdoProperty)connectionProperties["Password"]).CurrentValue;
                }
                else
                {
                    Password = string.Empty;
                }
                RememberPassword = true;
            }
            else
            {
                UserName = string.Empty;
                Password = string.Empty;
                RememberPassword = false;
            }
            bool flag = false;
            if (connectionProperties["ProxyServerName"] != null)
            {
                ProxyServer = ((MgFdoProperty)connectionProperties["ProxyServerName"]).CurrentValue;
                // Reads the text box rather than the ProxyServer getter, which would return empty
                // while the check box is still unchecked.
                flag = !string.IsNullOrEmpty(textBoxProxyServer.Text);
            }
            else
            {
                ProxyServer = string.Empty;
            }
            if (connectionProperties["ProxyServerPort"] != null)
            {
                ProxyPort = ((MgFdoProperty)connectionProperties["ProxyServerPort"]).CurrentValue;
            }
            else
            {
                ProxyPort = string.Empty;
            }
            if (connectionProperties["ProxyServerUserName"] != null)
            {
                ProxyUserName = ((MgFdoProperty)connectionProperties["ProxyServerUserName"]).CurrentValue;
            }
            else
            {
                ProxyUserName = string.Empty;
            }
            if (connectionProperties["ProxyServerPassword"] != null)
            {
                ProxyPassword = ((MgFdoProperty)connectionProperties["ProxyServerPassword"]).CurrentValue;
            }
            else
            {
                ProxyPassword = string.Empty;
            }
            // The proxy is turned on only when a non-empty proxy server was stored. The Visible
            // tests make SwitchShowHideProxySetting toggle only when the current state differs
            // from the wanted one.
            if (flag)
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
        }
        else
        {
            // New connection: the proxy boxes are prefilled by ProcessDefaultProxySetting but left
            // unchecked, so the getters still report no proxy.
            ConnectionName = FeatureSourceHelper.GenerateUniqueName(plugin.DefaultConnectionNamePrefix);
            ServerName = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            RememberPassword = false;
            ProcessDefaultProxySetting();
            checkBoxUseProxySetting.Checked = false;
            if (checkBoxUseProxySetting.Visible)
            {
                SwitchShowHideProxySetting();
            }
        }
        // When no MRU servers are stored, the sample list is added, written back to the same key,
        // and the selection is cleared.
        if (comboBoxServerName is MRUComboBox mRUComboBox)
        {
            mRUComboBox.LoadMRUItems(GetRegKeyServerMRU());
            if (mRUComboBox.Items.Count <= 0)
            {
                for (int i = 0; i < m_sampleServices.Length; i++)
                {
                    mRUComboBox.AddString(m_sampleServices[i]);
                }
                mRUComboBox.StoreMRUItems(GetRegKeyServerMRU());
                mRUComboBox.SelectedIndex = -1;
            }
        }
        // Runs last so the Connect button reflects every value set above.
        EnableControls();
    }

    protected void EnableControls()
    {
        global::System.Windows.Forms.Button button = buttonConnect;
        // Example: name "A", server "srv", proxy checked with server "p" and an empty port gives
        // disabled. With the proxy unchecked, name and server alone give enabled.
        button.Enabled = !string.IsNullOrEmpty(ConnectionName) && !string.IsNullOrEmpty(ServerName) && (!checkBoxUseProxySetting.Checked || (!string.IsNullOrEmpty(ProxyServer) && !string.IsNullOrEmpty(ProxyPort)));
        GC.KeepAlive(this);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, Keys keyData)
    {
        // Enter acts as a Connect click only while Connect is enabled, and the key is consumed;
        // otherwise normal key handling applies.
        if (keyData == Keys.Return && buttonConnect.Enabled)
        {
            buttonConnect.PerformClick();
            GC.KeepAlive(this);
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected void Controls_TextChanged(object sender, global::System.EventArgs e)
    {
        EnableControls();
    }

    protected void numericUpDownPort_TextChanged(object sender, global::System.EventArgs e)
    {
        errorProviderPort.SetError(labelPort, string.Empty);
        GC.KeepAlive(this);
    }

    protected void pictureBoxShowHideProxySetting_Click(object sender, global::System.EventArgs e)
    {
        SwitchShowHideProxySetting();
    }

    protected void checkBoxUseProxySetting_CheckedChanged(object sender, global::System.EventArgs e)
    {
        // Only the enabled state changes; typed proxy values stay in the boxes and are hidden from
        // callers by the getters' check-box test.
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
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Prefill order: recent proxy settings with credentials first, then GetIEProxySettings for
    /// server and port with blank credentials, else all blank.
    /// </summary>
    protected void ProcessDefaultProxySetting()
    {
        string strProxyServerName = null;
        string strProxyServerPort = null;
        string strProxyServerUserName = null;
        string strProxyServerPassword = null;
        if (DataConnectUtils.GetRecentProxySettings(ref strProxyServerName, ref strProxyServerPort, ref strProxyServerUserName, ref strProxyServerPassword))
        {
            textBoxProxyServer.Text = strProxyServerName;
            numericUpDownPort.Text = strProxyServerPort;
            textBoxProxyUserName.Text = strProxyServerUserName;
            textBoxProxyPassword.Text = strProxyServerPassword;
        }
        else if (DataConnectUtils.GetIEProxySettings(ref strProxyServerName, ref strProxyServerPort))
        {
            textBoxProxyServer.Text = strProxyServerName;
            numericUpDownPort.Text = strProxyServerPort;
            textBoxProxyUserName.Text = string.Empty;
            textBoxProxyPassword.Text = string.Empty;
        }
        else
        {
            textBoxProxyServer.Text = string.Empty;
            numericUpDownPort.Text = string.Empty;
            textBoxProxyUserName.Text = string.Empty;
            textBoxProxyPassword.Text = string.Empty;
        }
        GC.KeepAlive(this);
    }

    protected void FillProxySetting(string proxyServer, string proxyPort, string proxyUserName, string proxyPassword)
    {
        // Writes straight into the boxes and does not change the check box, so the getters return
        // these values only once it is checked.
        textBoxProxyServer.Text = proxyServer;
        numericUpDownPort.Text = proxyPort;
        textBoxProxyUserName.Text = proxyUserName;
        textBoxProxyPassword.Text = proxyPassword;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Virtual so a subclass can keep its own server MRU list under another key.
    /// </summary>
    protected virtual string GetRegKeyServerMRU()
    {
        return k_strRegKeyServerMRU;
    }

    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Inside try so base disposal still runs if releasing the components container
                // throws.
                DisposeComponents();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
