// Stand-in for the CAD host's corner prompt options: the opposite corner of a box from the base point.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptCornerOptions : PromptPointOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint)
            : base(message)
        {
            BasePoint = basePoint;
            UseBasePoint = true;
        }
    }
}
