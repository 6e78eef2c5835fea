// Stand-in for the framework's polygon: an outer ring (the line points) and hole rings.
using System.Collections.Generic;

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

        public int HolesCount => holes.Count;

        public Polygon GetHoleAt(int index) => holes[index];

        /// <summary>Adds the hole without checking that it lies inside the outer ring.</summary>
        public void AddHoleUnsafe(Polygon hole)
        {
            holes.Add(hole);
        }
    }
}
