// Stand-in for the feature data objects access manager: hands out the connection manager.
using OSGeo.FDO.Connections;

namespace OSGeo.FDO.ClientServices
{
    public static class FeatureAccessManager
    {
        private static readonly IConnectionManager connectionManager = new Manager();

        public static IConnectionManager GetConnectionManager() => connectionManager;

        private static Registry providerRegistry;

        /// <summary>The installed providers: read from providers.xml beside this assembly, then kept in memory.</summary>
        public static OSGeo.FDO.IProviderRegistry GetProviderRegistry() => providerRegistry ?? (providerRegistry = new Registry());

        private class Registry : OSGeo.FDO.IProviderRegistry
        {
            private readonly System.Collections.Generic.List<Provider> providers = new System.Collections.Generic.List<Provider>();

            public Registry()
            {
                string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new System.Uri(typeof(Registry).Assembly.CodeBase).LocalPath), "providers.xml");
                if (!System.IO.File.Exists(file)) return;
                foreach (System.Xml.Linq.XElement provider in System.Xml.Linq.XDocument.Load(file).Root.Elements("FeatureProvider"))
                    providers.Add(new Provider((string)provider.Element("Name"), (string)provider.Element("DisplayName"), (string)provider.Element("Description")));
            }

            public ProviderCollection GetProviders() => new ProviderCollection(new System.Collections.Generic.List<Provider>(providers));

            public void RegisterProvider(string name, string displayName, string description, string version, string fdoVersion, string libraryPath, bool isManaged)
            {
                providers.RemoveAll(p => p.Name == name);
                providers.Add(new Provider(name, displayName, description));
            }
        }

        private class Manager : IConnectionManager
        {
            public IConnection CreateConnection(string providerName) => new ProviderConnection(providerName);
        }
    }
}
