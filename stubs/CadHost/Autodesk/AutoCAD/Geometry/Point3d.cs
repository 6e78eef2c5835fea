// Stand-in for the CAD host's 3D point: an immutable X/Y/Z triple.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);

        /// <summary>The point's coordinates in the plane's axes.</summary>
        public Point2d Convert2d(Plane plane)
        {
            Matrix3d planeToWorld = Matrix3d.PlaneToWorld(plane.Normal);
            Vector3d offset = this - plane.PointOnPlane;
            Vector3d xAxis = Vector3d.XAxis.TransformBy(planeToWorld), yAxis = Vector3d.YAxis.TransformBy(planeToWorld);
            return new Point2d(offset.DotProduct(xAxis), offset.DotProduct(yAxis));
        }

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);

        public static Point3d operator *(double factor, Point3d p) => new Point3d(p.X * factor, p.Y * factor, p.Z * factor);

        /// <summary>
        /// Coordinates compare exactly here, unlike the host's Point3d, whose == allows for the
        /// global tolerance.
        /// </summary>
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;

        public static bool operator !=(Point3d a, Point3d b) => !(a == b);

        public override bool Equals(object obj) => obj is Point3d other && this == other;

        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);

        /// <summary>The coordinates as "(x,y,z)", in the invariant culture.</summary>
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);

        public Point3d TransformBy(Matrix3d m) => new Point3d(
            m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z + m[0, 3],
            m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z + m[1, 3],
            m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z + m[2, 3]);
    }
}
