// Stand-in for the framework's geometry base class: the bounding box of any geometry's points.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Graphic
{
    public abstract class Geometry
    {
        /// <summary>The smallest box holding all points of the geometry; null for an empty geometry.</summary>
        public BoundingCube Bounds
        {
            get
            {
                List<Point> points = Points(this).ToList();
                if (points.Count == 0) return null;
                return new BoundingCube(points.Min(p => p.X), points.Min(p => p.Y), points.Max(p => p.X), points.Max(p => p.Y));
            }
        }

        private static IEnumerable<Point> Points(Geometry geometry)
        {
            switch (geometry)
            {
                case Point point:
                    return new[] { point };
                case BoundingCube box:
                    return new[] { new Point(box.MinX, box.MinY), new Point(box.MaxX, box.MaxY) };
                case IEnumerable<Point> points:
                    return points;
                case IEnumerable<Geometry> parts:
                    return parts.SelectMany(Points);
                default:
                    return Enumerable.Empty<Point>();
            }
        }
    }
}
