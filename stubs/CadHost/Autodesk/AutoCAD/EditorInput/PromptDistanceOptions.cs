// Stand-in for the CAD host's distance prompt options: a number, or a point whose distance from the base point counts.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptDistanceOptions : PromptDoubleOptions
    {
        public PromptDistanceOptions(string message)
            : base(message)
        {
        }

        public bool UseBasePoint { get; set; }

        public Point3d BasePoint { get; set; }
    }
}
