// Stand-in for the map server's feature source helper: looks a feature provider up on a site.
using Autodesk.MapGuide.Studio.Site;

namespace Autodesk.MapGuide.Studio.Feature
{
    public static class FeatureSource
    {
        /// <summary>The provider's name when the site serves it, else null.</summary>
        public static string GetFeatureProvider(string providerName, SiteConnection site)
        {
            return site.FeatureProviders.Contains(providerName) ? providerName : null;
        }
    }
}
