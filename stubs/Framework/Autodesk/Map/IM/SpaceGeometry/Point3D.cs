// Stand-in for the framework's 3D point.
namespace Autodesk.Map.IM.SpaceGeometry
{
    public class Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }
    }
}
