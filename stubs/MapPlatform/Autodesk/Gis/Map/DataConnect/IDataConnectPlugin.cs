// Stand-in for the map platform's data connect plug-in contract: a provider page that connects a feature source.
using System;
using System.Collections;
using System.Windows.Forms;
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.DataConnect
{
    public interface IDataConnectPlugin : IDisposable
    {
        void Attach(string strProviderName, string strFeatureSourceName);

        void Attach(IDataConnectUI pDataConnectUI, string strProviderName, string strFeatureSourceName, string layerSourceName);

        void Detach();

        ConnectionState Connect();

        void Disconnect();

        IDataConnectUI DataConnectUI { get; }

        string ProviderName { get; }

        string FeatureSourceName { get; }

        string LayerSourceName { get; }

        string ConnectionName { get; set; }

        /// <summary>The connection parameters of the attached feature source, by name.</summary>
        IDictionary ConnectionProperties { get; }

        ConnectionState ConnectionState { get; }

        string DefaultConnectionNamePrefix { get; }

        string PasswordRememberedParameterKey { get; }

        Control PluginControl { get; }
    }
}
