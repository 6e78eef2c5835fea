/*
 * Gives each connection page's Connect button the same behavior by handing the page's plugin and
 * connection name to DataConnectUtils.ConnectFromPage. It also gives the WFS and WMS pages a
 * toggle for their nine proxy controls.
 */
using System;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class GeoPackageConnectionControl
    {
        /// <summary>
        /// The connecting itself, the wait cursor and the error report all happen in the shared
        /// helper.
        /// </summary>
        protected void buttonConnect_Click(object sender, EventArgs e) => DataConnectUtils.ConnectFromPage(_plugin, ConnectionName);
    }

    public partial class BMSConnectionControl
    {
        protected void buttonConnect_Click(object sender, EventArgs e) => DataConnectUtils.ConnectFromPage(_plugin, ConnectionName);
    }

    public partial class WFSConnectionControl
    {
        protected void buttonConnect_Click(object sender, EventArgs e) => DataConnectUtils.ConnectFromPage(_plugin, ConnectionName);

        /// <summary>Shows the proxy settings when hidden and hides them when shown.</summary>
        protected void SwitchShowHideProxySetting()
        {
            // The proxy check box's visibility stands for the whole group, so the nine controls
            // flip together; a control hidden or shown on its own elsewhere is forced back in step
            // here.
            bool show = !checkBoxUseProxySetting.Visible;
            foreach (System.Windows.Forms.Control control in new System.Windows.Forms.Control[] { checkBoxUseProxySetting, labelProxyServer, textBoxProxyServer, labelPort, numericUpDownPort, labelProxyUserName, textBoxProxyUserName, labelProxyPassword, textBoxProxyPassword })
            {
                control.Visible = show;
            }
        }
    }

    public partial class WMSConnectionControl
    {
        protected void buttonConnect_Click(object sender, EventArgs e) => DataConnectUtils.ConnectFromPage(_plugin, ConnectionName);

        /// <summary>Shows the proxy settings when hidden and hides them when shown.</summary>
        protected void SwitchShowHideProxySetting()
        {
            // Same toggle as on the WFS page: for example, with the group hidden, show becomes
            // true and every listed control appears.
            bool show = !checkBoxUseProxySetting.Visible;
            foreach (System.Windows.Forms.Control control in new System.Windows.Forms.Control[] { checkBoxUseProxySetting, labelProxyServer, textBoxProxyServer, labelPort, numericUpDownPort, labelProxyUserName, textBoxProxyUserName, labelProxyPassword, textBoxProxyPassword })
            {
                control.Visible = show;
            }
        }
    }

    public partial class ODBCConnectionControl
    {
        protected void buttonConnect_Click(object sender, EventArgs e) => DataConnectUtils.ConnectFromPage(_plugin, ConnectionName);
    }
}
