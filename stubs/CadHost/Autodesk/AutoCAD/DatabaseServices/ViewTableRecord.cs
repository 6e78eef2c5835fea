// Stand-in for the CAD host's view record: the centre and size of a view, and the direction it looks from, its target and twist (a plan view until set).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;

        public Point3d Target { get; set; } = Point3d.Origin;

        /// <summary>The view's turn about its direction, in radians.</summary>
        public double ViewTwist { get; set; }
    }
}
