// Stand-in for the CAD host's plane: an origin and a normal; its axes follow the arbitrary axis rule of Matrix3d.PlaneToWorld.
namespace Autodesk.AutoCAD.Geometry
{
    public class Plane
    {
        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            Normal = normal.GetNormal();
        }

        public Point3d PointOnPlane { get; }

        public Vector3d Normal { get; }
    }
}
