// Stand-in for the framework's polygon: an outer ring (the line points) and hole rings; equal to another of the same rings.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Graphic
{
    public class Polygon : LineString
    {
        private readonly List<Polygon> holes = new List<Polygon>();

        public Polygon()
        {
        }

        public Polygon(IEnumerable<LinePoint> points) : base(points)
        {
        }

        /// <summary>Whether the ring ends where it starts (at least three points).</summary>
        public bool IsClosed => Count > 2 && StartPoint.X == EndPoint.X && StartPoint.Y == EndPoint.Y && StartPoint.Z == EndPoint.Z;

        /// <summary>Throws when the outer ring is no closed ring of at least four points enclosing an area.</summary>
        public void TestIntegrity()
        {
            if (Count < 4 || !IsClosed)
                throw new Exception.IMException("The polygon is not a closed ring of at least four points.");
            if (Bounds.Width == 0 || Bounds.Height == 0 || double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
                throw new Exception.IMException("The polygon encloses no area.");
        }

        public int HolesCount => holes.Count;

        public Polygon GetHoleAt(int index) => holes[index];

        public void ClearHoles()
        {
            holes.Clear();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Polygon;
            return base.Equals(obj) && other.holes.Count == holes.Count && holes.Zip(other.holes, (a, b) => a.Equals(b)).All(same => same);
        }

        public override int GetHashCode() => base.GetHashCode() ^ holes.Count;

        /// <summary>Adds the hole without checking that it lies inside the outer ring.</summary>
        public void AddHoleUnsafe(Polygon hole)
        {
            holes.Add(hole);
        }
    }
}
