// Stand-in for the CAD host's point prompt result.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
            : base(status, null)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }
}
