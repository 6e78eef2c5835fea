// Stand-in for the CAD host's view record: the centre and size of a view.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
