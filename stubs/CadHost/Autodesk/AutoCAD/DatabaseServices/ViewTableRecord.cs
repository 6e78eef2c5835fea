// Stand-in for the CAD host's view record: the centre and size of a view.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>The view looks down the Z axis at the origin, untwisted, until set.</summary>
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;

        public Point3d Target { get; set; }

        public double ViewTwist { get; set; }
    }
}
