// Stand-in for the map server's polygon geometry: an exterior ring (the stand-in keeps no inner rings).
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public class MgPolygon : MgGeometry
    {
        /// <summary>The ring through the coordinates, closed back to the first one when it is open.</summary>
        public MgPolygon(IEnumerable<MgCoordinate> outline)
        {
            List<MgCoordinate> ring = outline.ToList();
            if (ring.Count > 0 && (ring[0].X != ring[ring.Count - 1].X || ring[0].Y != ring[ring.Count - 1].Y))
                ring.Add(ring[0]);
            ExteriorRing = new MgLinearRing(ring);
        }

        public override int GeometryType => MgGeometryType.Polygon;

        internal override IEnumerable<MgCoordinate> Coordinates => ExteriorRing.Coordinates;

        public MgLinearRing ExteriorRing { get; }
    }
}
