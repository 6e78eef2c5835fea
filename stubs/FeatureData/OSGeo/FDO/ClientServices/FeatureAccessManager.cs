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

            /// <summary>The providers marked Licensed="true": they need a licence of their own to connect.</summary>
            internal readonly System.Collections.Generic.List<string> Licensed = new System.Collections.Generic.List<string>();

            public Registry()
            {
                // Beside the assembly's own file (its code base), also where a test runner runs a shadow copy of it.
                string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new System.Uri(typeof(Registry).Assembly.CodeBase).LocalPath), "providers.xml");
                if (!System.IO.File.Exists(file)) return;
                foreach (System.Xml.Linq.XElement provider in System.Xml.Linq.XDocument.Load(file).Root.Elements("FeatureProvider"))
                {
                    providers.Add(new Provider((string)provider.Element("Name"), (string)provider.Element("DisplayName"), (string)provider.Element("Description")));
                    if ((bool?)provider.Attribute("Licensed") == true) Licensed.Add((string)provider.Element("Name"));
                }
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
            /// <summary>
            /// A provider that needs a licence of its own asks the licence server for one when a connection is
            /// made; no such server is here, so that is always refused.
            /// </summary>
            public IConnection CreateConnection(string providerName)
            {
                if (((Registry)GetProviderRegistry()).Licensed.Contains(providerName))
                    throw new Common.Exception("No licence is available for the provider " + providerName + ".");
                return new ProviderConnection(providerName);
            }

            /// <summary>The one manager stays in use after a caller disposes it.</summary>
            public void Dispose()
            {
            }
        }
    }
}
