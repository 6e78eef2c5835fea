// Stand-in for the framework's line geometry: an in-memory list of line points.
using System.Collections;
using System.Collections.Generic;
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

        public IEnumerator<LinePoint> GetEnumerator() => points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
