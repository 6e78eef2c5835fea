// Stand-in for the CAD host's angle prompt options: an angle typed in degrees, or a point whose direction from the base point counts.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptAngleOptions : PromptDoubleOptions
    {
        public PromptAngleOptions(string message)
            : base(message)
        {
        }

        public bool UseBasePoint { get; set; }

        public Point3d BasePoint { get; set; }

        /// <summary>Whether angles count from the drawing's angle base (else from east).</summary>
        public bool UseAngleBase { get; set; }
    }
}
