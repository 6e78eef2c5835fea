// Stand-in for the feature data objects connection manager: creates a connection to a named provider.
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.ClientServices
{
    public interface IConnectionManager
    {
        IConnection CreateConnection(string providerName);
    }
}
