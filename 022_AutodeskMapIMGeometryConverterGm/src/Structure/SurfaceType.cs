using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Surface: its patches element.
    /// </summary>
    public class SurfaceType : Node
    {
        public SurfaceType() : base("Surface")
        {
        }

        public SurfaceType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Reads only the first patches child, so call Addpatches once per surface.
        /// </summary>
        public SurfacePatchArrayPropertyType Getpatches() => new SurfacePatchArrayPropertyType(ChildAt("patches", 0));

        public void Addpatches(SurfacePatchArrayPropertyType patches) => AppendChild("patches", patches);
    }
}
