// Stand-in for the CAD host's single-line text entity.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBText : Entity
    {
        public Point3d Position { get; set; }

        public double Rotation { get; set; }

        public string TextString { get; set; }

        public AttachmentPoint Justify { get; set; } = AttachmentPoint.BaseLeft;
    }
}
