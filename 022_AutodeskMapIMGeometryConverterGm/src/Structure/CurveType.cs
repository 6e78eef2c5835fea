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

        /// <summary>
        /// A curve holds one segments element: the segments of a further one join it, in order.
        /// </summary>
        public void Addsegments(CurveSegmentArrayPropertyType segments)
        {
            if (GetsegmentsCount() == 0)
            {
                AppendChild("segments", segments);
                return;
            }
            XmlNode existing = Getsegments().DomNode;
            foreach (XmlNode segment in segments.DomNode.ChildNodes)
            {
                existing.AppendChild(existing.OwnerDocument.ImportNode(segment, true));
            }
        }
    }
}
