// Stand-in for the CAD host's multi-line text entity.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MText : Entity
    {
        public Point3d Location { get; set; }

        public double Rotation { get; set; }

        public string Contents { get; set; }

        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
    }
}
