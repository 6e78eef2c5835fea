// Stand-in for the CAD host's point entity.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBPoint : Entity
    {
        public Point3d Position { get; set; }

        public double EcsRotation { get; set; }
    }
}
