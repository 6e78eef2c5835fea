using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:MultiSurface: separate surfaces.
    /// </summary>
    public class MultiSurfaceType : Node
    {
        public MultiSurfaceType() : base("MultiSurface")
        {
        }

        public MultiSurfaceType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the surfaceMember children. The surfaces are separate, so their order
        /// carries no geometry.
        /// </summary>
        public int GetsurfaceMemberCount() => ChildCount("surfaceMember");

        public SurfacePropertyType GetsurfaceMemberAt(int index) => new SurfacePropertyType(ChildAt("surfaceMember", index));

        public void AddsurfaceMember(SurfacePropertyType surfaceMember) => AppendChild("surfaceMember", surfaceMember);
    }
}
