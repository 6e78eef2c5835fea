// Stand-in for the map platform's service factory: the one service of each kind it provides.
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public static class AcMapServiceFactory
    {
        private static readonly AcMapResourceService resourceService = new AcMapResourceService();
        private static readonly AcMapFeatureService featureService = new AcMapFeatureService();

        /// <summary>The service of the <see cref="MgServiceType"/>; null for a kind this stand-in does not provide.</summary>
        public static object GetService(int serviceType)
        {
            if (serviceType == MgServiceType.FeatureService)
                return featureService;
            return serviceType == MgServiceType.ResourceService ? resourceService : null;
        }

        public static object GetService(AcServiceType serviceType) => GetService((int)serviceType);
    }
}
