// Stand-in for the CAD host's point entity.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBPoint : Entity
    {
        public DBPoint()
        {
        }

        public DBPoint(Point3d position)
        {
            Position = position;
        }

        public Point3d Position { get; set; }

        public double EcsRotation { get; set; }
    }
}
