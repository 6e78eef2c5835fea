// Stand-in for the CAD host's input point context of a point monitor event.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class InputPointContext
    {
        public Point3d ComputedPoint { get; }
    }
}
