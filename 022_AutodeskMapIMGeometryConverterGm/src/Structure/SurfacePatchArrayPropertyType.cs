using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:patches element: the polygon patches of a surface.
    /// </summary>
    public class SurfacePatchArrayPropertyType : Node
    {
        public SurfacePatchArrayPropertyType() : base("patches")
        {
        }

        public SurfacePatchArrayPropertyType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the PolygonPatch children. Valid indexes for GetPolygonPatchAt run from 0 to
        /// this count minus 1.
        /// </summary>
        public int GetPolygonPatchCount() => ChildCount("PolygonPatch");

        public PolygonPatchType GetPolygonPatchAt(int index) => new PolygonPatchType(ChildAt("PolygonPatch", index));

        /// <summary>
        /// Patches are appended in call order.
        /// </summary>
        public void AddPolygonPatch(PolygonPatchType patch) => AppendChild("PolygonPatch", patch);
    }
}
