// Stand-in for the CAD host's dimension entity: its text and plane.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Dimension : Entity
    {
        public string DimensionText { get; set; } = string.Empty;

        /// <summary>Whether the dimension is shown while dragging (a dynamic dimension).</summary>
        public bool DynamicDimension { get; set; }

        public Vector3d Normal { get; set; } = Vector3d.ZAxis;

        public double Elevation { get; set; }

        /// <summary>Whether the first / second extension line is suppressed.</summary>
        public bool Dimse1 { get; set; }

        public bool Dimse2 { get; set; }
    }
}
