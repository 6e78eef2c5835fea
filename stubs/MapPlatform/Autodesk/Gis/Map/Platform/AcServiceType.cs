// Stand-in for the map platform's service kinds, with the same numbers as the map server's.
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public enum AcServiceType
    {
        Resource = MgServiceType.ResourceService,
        Feature = MgServiceType.FeatureService
    }
}
