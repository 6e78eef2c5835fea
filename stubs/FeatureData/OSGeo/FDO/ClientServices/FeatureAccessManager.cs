// Stand-in for the feature data objects access manager: hands out the connection manager.
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.ClientServices
{
    public static class FeatureAccessManager
    {
        private static readonly IConnectionManager connectionManager = new Manager();

        public static IConnectionManager GetConnectionManager() => connectionManager;

        private class Manager : IConnectionManager
        {
            public IConnection CreateConnection(string providerName) => new ProviderConnection(providerName);
        }
    }
}
