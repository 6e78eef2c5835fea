// Stand-in for the feature data objects connection manager: creates a connection to a named provider.
using System;
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.ClientServices
{
    public interface IConnectionManager : IDisposable
    {
        IConnection CreateConnection(string providerName);
    }
}
