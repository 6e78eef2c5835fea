// Stand-in for the framework's point geometry: equal to another point at the same place.
namespace Autodesk.Map.IM.Graphic
{
    public class Point : Geometry
    {
        public Point() : this(0.0, 0.0, 0.0)
        {
        }

        public Point(double x, double y) : this(x, y, 0.0)
        {
        }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>The point in the plane (east, north).</summary>
        public PlaneGeometry.Point2D ToPoint2D()
        {
            return new PlaneGeometry.Point2D(X, Y);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Point;
            return other != null && other.GetType() == GetType() && other.X == X && other.Y == Y && other.Z == Z;
        }

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 17);
    }
}
