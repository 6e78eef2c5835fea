// Stand-in for the feature data objects provider collection: the installed providers, in registry order.
using System.Collections;
using System.Collections.Generic;

namespace OSGeo.FDO.ClientServices
{
    public class ProviderCollection : IEnumerable<Provider>
    {
        private readonly List<Provider> providers;

        internal ProviderCollection(List<Provider> providers)
        {
            this.providers = providers;
        }

        public IEnumerator<Provider> GetEnumerator() => providers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => providers.GetEnumerator();
    }
}
