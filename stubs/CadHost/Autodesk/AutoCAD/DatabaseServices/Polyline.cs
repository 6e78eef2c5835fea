// Stand-in for the CAD host's lightweight 2D polyline: vertices with bulges held in memory.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Keeps the vertices and their bulges in two parallel lists by index; unlike the CAD host,
    /// AddVertexAt drops the start and end widths, and GetPoint3dAt ignores Normal and always gives
    /// Z 0.
    /// </summary>
    public class Polyline : Curve
    {
        private readonly List<Point2d> points = new List<Point2d>();
        private readonly List<double> bulges = new List<double>();

        public int NumberOfVertices => points.Count;

        /// <summary>Keeps the first <paramref name="vertices"/> vertices when reusing, else removes all.</summary>
        public void Reset(bool reuse, int vertices)
        {
            int keep = reuse ? vertices : 0;
            if (keep < points.Count)
            {
                points.RemoveRange(keep, points.Count - keep);
                bulges.RemoveRange(keep, bulges.Count - keep);
            }
        }

        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            points.Insert(index, point);
            bulges.Insert(index, bulge);
        }

        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        public void SetPointAt(int index, Point2d point)
        {
            points[index] = point;
        }

        public void RemoveVertexAt(int index)
        {
            points.RemoveAt(index);
            bulges.RemoveAt(index);
        }

        public Point3d GetPoint3dAt(int index) => new Point3d(points[index].X, points[index].Y, 0.0);

        public double GetBulgeAt(int index) => bulges[index];

        public void MinimizeMemory()
        {
            points.TrimExcess();
            bulges.TrimExcess();
        }
    }
}
