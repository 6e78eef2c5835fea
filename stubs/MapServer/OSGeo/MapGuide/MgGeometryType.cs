// Stand-in for the map server's geometry type numbers.
namespace OSGeo.MapGuide
{
    public static class MgGeometryType
    {
        public const int Point = 1;
        public const int LineString = 2;
        public const int Polygon = 3;
    }
}
