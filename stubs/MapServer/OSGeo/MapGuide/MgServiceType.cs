// Stand-in for the map server's service kinds, as the numbers the service factories take.
namespace OSGeo.MapGuide
{
    public static class MgServiceType
    {
        public const int ResourceService = 0;
        public const int FeatureService = 2;
    }
}
