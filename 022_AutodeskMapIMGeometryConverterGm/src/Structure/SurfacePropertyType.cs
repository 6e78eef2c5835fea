using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A surface member (gml:surfaceMember) holding a gml:Surface.
    /// </summary>
    public class SurfacePropertyType : Node
    {
        public SurfacePropertyType() : base("surfaceMember")
        {
        }

        public SurfacePropertyType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// A surfaceMember is expected to hold one Surface. The count lets a reader tell an empty
        /// or crowded member from a normal one.
        /// </summary>
        public int GetSurfaceCount() => ChildCount("Surface");

        public SurfaceType GetSurfaceAt(int index) => new SurfaceType(ChildAt("Surface", index));

        public void AddSurface(SurfaceType surface) => AppendChild("Surface", surface);
    }
}
