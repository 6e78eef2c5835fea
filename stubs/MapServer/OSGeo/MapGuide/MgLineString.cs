// Stand-in for the map server's line string geometry.
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgLineString : MgGeometry
    {
        private readonly List<MgCoordinate> coordinates;

        public MgLineString(IEnumerable<MgCoordinate> coordinates)
        {
            this.coordinates = coordinates.ToList();
        }

        public override int GeometryType => MgGeometryType.LineString;

        internal override IEnumerable<MgCoordinate> Coordinates => coordinates;

        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(coordinates);
    }
}
