// Stand-in for the CAD host's point prompt result.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
            : this(status, value, null)
        {
        }

        /// <summary>A keyword answer carries the keyword's global name.</summary>
        internal PromptPointResult(PromptStatus status, Point3d value, string stringResult)
            : base(status, stringResult)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }
}
