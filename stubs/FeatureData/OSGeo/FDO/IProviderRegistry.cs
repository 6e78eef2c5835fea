// Stand-in for the feature data objects provider registry: lists and registers providers.
using OSGeo.FDO.ClientServices;

namespace OSGeo.FDO
{
    public interface IProviderRegistry
    {
        ProviderCollection GetProviders();

        void RegisterProvider(string name, string displayName, string description, string version, string fdoVersion, string libraryPath, bool isManaged);
    }
}
