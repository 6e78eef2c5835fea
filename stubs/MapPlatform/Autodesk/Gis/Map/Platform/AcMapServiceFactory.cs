// Stand-in for the map platform's service factory: one service object per kind.
using System;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public static class AcMapServiceFactory
    {
        private static readonly AcMapFeatureService featureService = new AcMapFeatureService();

        public static object GetService(int serviceType)
        {
            if (serviceType == MgServiceType.FeatureService)
                return featureService;
            throw new ArgumentException("No service of kind " + serviceType);
        }
    }
}
