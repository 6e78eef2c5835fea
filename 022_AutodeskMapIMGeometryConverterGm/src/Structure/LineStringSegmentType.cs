using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:LineStringSegment: A straight-line segment through its control points.
    /// </summary>
    public class LineStringSegmentType : AbstractCurveSegmentType
    {
        public LineStringSegmentType() : base("LineStringSegment")
        {
        }

        public LineStringSegmentType(XmlNode node) : base(node)
        {
        }
    }
}
