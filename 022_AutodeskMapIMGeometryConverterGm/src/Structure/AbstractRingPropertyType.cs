using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:exterior or gml:interior element holding a gml:Ring.
    /// </summary>
    public class AbstractRingPropertyType : Node
    {
        public AbstractRingPropertyType() : base("exterior")
        {
        }

        public AbstractRingPropertyType(XmlNode node) : base(node)
        {
        }

        public RingType Ring => new RingType(ChildAt("Ring", 0));

        public void AddRing(RingType ring) => AppendChild("Ring", ring);
    }
}
