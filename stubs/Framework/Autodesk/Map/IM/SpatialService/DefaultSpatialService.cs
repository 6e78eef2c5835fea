// Stand-in for the framework's spatial service that an application starts with: polygon set operations through NetTopologySuite.
using System.Linq;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Services;
using NtsPolygon = NetTopologySuite.Geometries.Polygon;
using NtsRing = NetTopologySuite.Geometries.LineString;

namespace Autodesk.Map.IM.SpatialService
{
    public class DefaultSpatialService : ISpatialService
    {
        /// <summary>The difference as a polygon with holes; an empty difference, or one in several pieces, throws.</summary>
        public Geometry DifferencePolygon(Polygon polygon, Polygon other)
        {
            var difference = Condition.ToNts(polygon).Difference(Condition.ToNts(other)) as NtsPolygon;
            if (difference == null || difference.IsEmpty)
                throw new IndustryModelException("The difference of the polygons is no single polygon.");
            var result = new Polygon(Points(difference.ExteriorRing));
            foreach (NtsRing hole in difference.InteriorRings)
                result.AddHoleUnsafe(new Polygon(Points(hole)));
            return result;
        }

        private static System.Collections.Generic.IEnumerable<LinePoint> Points(NtsRing ring) => ring.Coordinates.Select(c => new LinePoint(c.X, c.Y));

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
