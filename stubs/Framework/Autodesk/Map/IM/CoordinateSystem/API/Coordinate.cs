// Stand-in for the framework's coordinate: an easting and a northing.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public class Coordinate
    {
        public Coordinate(double easting, double northing)
        {
            Easting = easting;
            Northing = northing;
        }

        public double Easting { get; }

        public double Northing { get; }

        public double CalculateDistance(Coordinate other)
        {
            double de = other.Easting - Easting, dn = other.Northing - Northing;
            return System.Math.Sqrt(de * de + dn * dn);
        }
    }
}
