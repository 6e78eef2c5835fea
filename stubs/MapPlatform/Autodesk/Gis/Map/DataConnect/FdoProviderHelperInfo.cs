// Stand-in for the map platform's description of a feature data provider: names and description from the provider registry.
using OSGeo.FDO.ClientServices;

namespace Autodesk.Gis.Map.DataConnect
{
    public class FdoProviderHelperInfo
    {
        internal FdoProviderHelperInfo(Provider provider)
        {
            DisplayName = provider?.DisplayName ?? string.Empty;
            Description = provider?.Description ?? string.Empty;
            // "OSGeo.SQLServerSpatial.4.2" is short for "SQLServerSpatial": the part between the vendor and the version.
            string[] parts = (provider?.Name ?? string.Empty).Split('.');
            DisplayShortName = parts.Length > 1 ? parts[1] : parts[0];
        }

        public string DisplayName { get; }

        public string DisplayShortName { get; }

        public string Description { get; }

        /// <summary>The registry does not tell the kind of a provider.</summary>
        public FdoProviderType ProviderType => FdoProviderType.Unknown;
    }
}
