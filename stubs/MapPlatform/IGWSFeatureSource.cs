// Stand-in for the map platform's native feature source: provider, connection parameters and connection state.
using System.Collections.Generic;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;

public class IGWSFeatureSource
{
    internal IGWSFeatureSource(string name, string providerName, bool modelBased)
    {
        Name = name;
        ProviderName = providerName;
        IsModelBased = modelBased;
    }

    public string Name { get; }

    public string ResourceId => "Library://" + Name + ".FeatureSource";

    public string ProviderName { get; }

    /// <summary>True when the source shows the data of an industry model (not of a plain file or server).</summary>
    public bool IsModelBased { get; }

    public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

    /// <summary>The coordinate systems that override a spatial context's own, by spatial context name.</summary>
    public IDictionary<string, string> CoordinateSystemOverrides { get; } = new Dictionary<string, string>();

    public bool IsConnected { get; private set; }

    /// <summary>Opens a connection with the parameters to check them, then counts as connected.</summary>
    public void Disconnect()
    {
        IsConnected = false;
    }

    public void Connect()
    {
        using (IConnection connection = CreateFdoConnection())
        {
            IsConnected = connection.ConnectionState == ConnectionState.ConnectionState_Open;
        }
    }

    /// <summary>A new open connection to the provider with the source's parameters; the caller disposes it.</summary>
    public IConnection CreateFdoConnection()
    {
        IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(ProviderName);
        using (IConnectionInfo info = connection.ConnectionInfo)
        using (IConnectionPropertyDictionary properties = info.ConnectionProperties)
        {
            foreach (KeyValuePair<string, string> parameter in Parameters)
                properties.SetProperty(parameter.Key, parameter.Value);
        }
        connection.Open();
        return connection;
    }
}
