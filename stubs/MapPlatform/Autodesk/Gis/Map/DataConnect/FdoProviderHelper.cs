// Stand-in for the map platform's feature data provider helper: the installed providers and the connections made with each.
using System;
using System.Collections;
using OSGeo.FDO.ClientServices;

namespace Autodesk.Gis.Map.DataConnect
{
    public static class FdoProviderHelper
    {
        public static ArrayList Names
        {
            get
            {
                var names = new ArrayList();
                foreach (Provider provider in FeatureAccessManager.GetProviderRegistry().GetProviders()) names.Add(provider.Name);
                return names;
            }
        }

        /// <summary>The installed provider of that name (any case); an unknown name throws.</summary>
        public static Provider get_Providers(string name)
        {
            foreach (Provider provider in FeatureAccessManager.GetProviderRegistry().GetProviders())
                if (string.Equals(provider.Name, name, StringComparison.OrdinalIgnoreCase)) return provider;
            throw new ArgumentException("Provider '" + name + "' is not installed");
        }

        public static FdoProviderHelperInfo Info(Provider provider) => new FdoProviderHelperInfo(provider);

        /// <summary>The feature sources of the active drawing that connect through the provider.</summary>
        public static ArrayList DependentFeatureSources(string providerName)
        {
            var names = new ArrayList();
            AcMapFeatureSourceManager manager = FeatureSourceHelper.Manager;
            if (manager == null) return names;
            foreach (IGWSFeatureSource source in manager.FeatureSources)
                if (string.Equals(source.ProviderName, providerName, StringComparison.OrdinalIgnoreCase)) names.Add(source.Name);
            return names;
        }
    }
}
