// Stand-in for the map server's point geometry.
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgPoint : MgGeometry
    {
        private readonly MgCoordinate coordinate;

        public MgPoint(MgCoordinate coordinate)
        {
            this.coordinate = coordinate;
        }

        public override int GeometryType => MgGeometryType.Point;

        internal override IEnumerable<MgCoordinate> Coordinates => new[] { coordinate };

        public MgCoordinate GetCoordinate() => coordinate;
    }
}
