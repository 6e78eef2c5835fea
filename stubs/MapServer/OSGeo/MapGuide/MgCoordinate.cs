// Stand-in for the map server's coordinate: an X/Y position.
namespace OSGeo.MapGuide
{
    public class MgCoordinate
    {
        public MgCoordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
