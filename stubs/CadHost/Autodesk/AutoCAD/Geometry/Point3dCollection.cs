// Stand-in for the CAD host's point list: an in-memory list of 3D points.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Geometry
{
    public class Point3dCollection : Collection<Point3d>
    {
        public Point3dCollection()
        {
        }

        public Point3dCollection(Point3d[] points)
        {
            foreach (Point3d point in points)
            {
                Add(point);
            }
        }
    }
}
