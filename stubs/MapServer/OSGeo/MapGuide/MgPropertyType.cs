// Stand-in for the map server's property type numbers.
namespace OSGeo.MapGuide
{
    public static class MgPropertyType
    {
        public const int Geometry = 13;
    }
}
