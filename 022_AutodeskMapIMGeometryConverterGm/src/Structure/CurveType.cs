using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Curve: its segments elements, in order.
    /// </summary>
    public class CurveType : Node
    {
        public CurveType() : base("Curve")
        {
        }

        public CurveType(XmlNode node) : base(node)
        {
        }

        public int GetsegmentsCount() => ChildCount("segments");

        public CurveSegmentArrayPropertyType GetsegmentsAt(int index) => new CurveSegmentArrayPropertyType(ChildAt("segments", index));

        public CurveSegmentArrayPropertyType Getsegments() => GetsegmentsAt(0);

        public void Addsegments(CurveSegmentArrayPropertyType segments) => AppendChild("segments", segments);
    }
}
