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

        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
    }
}
