// Stand-in for the CAD host's angular dimension by three points: the angle at the centre between two points.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Point3AngularDimension : Dimension
    {
        public Point3d CenterPoint { get; set; }

        public Point3d XLine1Point { get; set; }

        public Point3d XLine2Point { get; set; }

        public Point3d ArcPoint { get; set; }
    }
}
