using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:PolygonPatch: one exterior ring and any number of interior rings.
    /// </summary>
    public class PolygonPatchType : Node
    {
        public PolygonPatchType() : base("PolygonPatch")
        {
        }

        public PolygonPatchType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Reads the first exterior child. Call Addexterior before any Addinterior so that the
        /// exterior precedes the interiors, as GML requires.
        /// </summary>
        public AbstractRingPropertyType Getexterior() => new AbstractRingPropertyType(ChildAt("exterior", 0));

        public void Addexterior(AbstractRingPropertyType exterior) => AppendChild("exterior", exterior);

        /// <summary>
        /// Counts only the interior rings. A patch without holes has a count of 0.
        /// </summary>
        public int GetinteriorCount() => ChildCount("interior");

        public AbstractRingPropertyType GetinteriorAt(int index) => new AbstractRingPropertyType(ChildAt("interior", index));

        public void Addinterior(AbstractRingPropertyType interior) => AppendChild("interior", interior);
    }
}
