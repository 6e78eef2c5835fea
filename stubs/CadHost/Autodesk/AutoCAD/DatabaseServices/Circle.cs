// Stand-in for the CAD host's circle.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Circle : Curve
    {
        public Circle(Point3d center, Vector3d normal, double radius)
        {
        }
    }
}
