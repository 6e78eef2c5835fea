// Stand-in for the map server's service kinds: the numbers a service factory is asked with.
namespace OSGeo.MapGuide
{
    public class MgServiceType
    {
        public const int ResourceService = 0;
        public const int FeatureService = 2;
    }
}
