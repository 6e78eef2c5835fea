/*
 * Binds the browse page to a feature source name and handles its Disconnect button. The button
 * disconnects only an open source, then checks the state again to either tell the palette or push
 * an error and show the error stack.
 */
using System;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class ConnectionBrowseControl
    {
        /// <summary>Shows the page for the connected feature source.</summary>
        public void Init(IDataConnectUI parent, string featureSourceName)
        {
            _parent = parent;
            _featureSourceName = featureSourceName;
            labelProviderName.Text = featureSourceName;
            // Empty when the helper returns no provider name.
            labelProviderPath.Text = FeatureSourceHelper.ProviderName(featureSourceName) ?? string.Empty;
        }

        /// <summary>Closes the connection; the palette then shows it disconnected, or the error.</summary>
        protected void buttonDisconnect_Click(object sender, EventArgs e)
        {
            if (!FeatureSourceHelper.IsConnected(_featureSourceName))
            {
                return;
            }
            FeatureSourceHelper.Disconnect(_featureSourceName);
            // The state is read again after Disconnect, so only a source that really closed is
            // reported to the palette as disconnected.
            if (!FeatureSourceHelper.IsConnected(_featureSourceName))
            {
                _parent?.DisconnectedFromFeatureSource(_featureSourceName);
            }
            else
            {
                DataConnectUtils.PushError(ResourceMgr.Instance.GetString("Connection.Error.FailedToDisconnect"));
                DataConnectUtils.ShowMapErrorStackDialog(ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
            }
        }
    }
}
