// Stand-in for the framework's 3D vector: the one from a start point to an end point.
namespace Autodesk.Map.IM.SpaceGeometry
{
    public class Vector3D
    {
        public Vector3D(Point3D from, Point3D to)
        {
            X = to.X - from.X;
            Y = to.Y - from.Y;
            Z = to.Z - from.Z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double Length => System.Math.Sqrt(X * X + Y * Y + Z * Z);
    }
}
