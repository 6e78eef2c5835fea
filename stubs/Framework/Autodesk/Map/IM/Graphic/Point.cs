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

        /// <summary>The point in space.</summary>
        public SpaceGeometry.Point3D ToPoint3D()
        {
            return new SpaceGeometry.Point3D(X, Y, Z);
        }

        /// <summary>The distance to the other point in the plane (heights left out).</summary>
        public double Distance2D(Point other)
        {
            return System.Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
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
