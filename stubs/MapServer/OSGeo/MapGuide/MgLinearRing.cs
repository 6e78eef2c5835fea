// Stand-in for the map server's linear ring: the closed outline of a polygon.
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgLinearRing
    {
        internal MgLinearRing(IEnumerable<MgCoordinate> coordinates)
        {
            Coordinates = coordinates.ToList();
        }

        internal IList<MgCoordinate> Coordinates { get; }

        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(Coordinates);
    }
}
