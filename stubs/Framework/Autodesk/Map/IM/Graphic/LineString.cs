// Stand-in for the framework's line geometry: an in-memory list of line points; equal to another line of the same points.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.PlaneGeometry;

namespace Autodesk.Map.IM.Graphic
{
    public class LineString : Geometry, IEnumerable<LinePoint>
    {
        private readonly List<LinePoint> points = new List<LinePoint>();

        public LineString()
        {
        }

        public LineString(IEnumerable<LinePoint> points)
        {
            this.points.AddRange(points);
        }

        public int Count => points.Count;

        public LinePoint this[int index]
        {
            get { return points[index]; }
            set { points[index] = value; }
        }

        public LinePoint StartPoint => points[0];

        public LinePoint EndPoint => points[points.Count - 1];

        public void Add(LinePoint point)
        {
            points.Add(point);
        }

        public bool Remove(LinePoint point)
        {
            return points.Remove(point);
        }

        public LinePoint GetVertexAt(int index) => points[index];

        public Line2D ToLine2D() => new Line2D(points);

        public SpaceGeometry.Line3D ToLine3D() => new SpaceGeometry.Line3D(points);

        /// <summary>Whether any vertex belongs to an arc.</summary>
        public bool HasArcs => points.Any(p => p.Interpretation != Interpretations.None);

        public void Clear()
        {
            points.Clear();
        }

        public void AddRange(IEnumerable<LinePoint> newPoints)
        {
            points.AddRange(newPoints.ToList());
        }

        /// <summary>Turns the order of the vertices round.</summary>
        public void Reverse()
        {
            points.Reverse();
        }

        /// <summary>Whether the ring runs clockwise (its signed area is negative).</summary>
        public bool IsClockwise
        {
            get
            {
                double area = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    LinePoint a = points[i], b = points[(i + 1) % points.Count];
                    area += a.X * b.Y - b.X * a.Y;
                }
                return area < 0;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as LineString;
            return other != null && other.GetType() == GetType() && other.points.Count == points.Count
                && points.Zip(other.points, (a, b) => a.Equals(b) && a.Interpretation == b.Interpretation).All(same => same);
        }

        public override int GetHashCode() => points.Count == 0 ? 0 : points[0].GetHashCode() ^ points.Count;

        public IEnumerator<LinePoint> GetEnumerator() => points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
