// Stand-in for the CAD host's 3D vector: plain vector arithmetic.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);

        public static Vector3d YAxis => new Vector3d(0, 1, 0);

        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Vector3d GetNormal() => this / Length;

        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;

        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        /// <summary>The vector turned and scaled by the matrix (its displacement left out).</summary>
        public Vector3d TransformBy(Matrix3d m) => new Vector3d(
            m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z,
            m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z,
            m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z);

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3d operator -(Vector3d v) => new Vector3d(-v.X, -v.Y, -v.Z);

        public static Vector3d operator *(double factor, Vector3d v) => new Vector3d(v.X * factor, v.Y * factor, v.Z * factor);

        public static Vector3d operator /(Vector3d v, double divisor) => new Vector3d(v.X / divisor, v.Y / divisor, v.Z / divisor);
    }
}
