using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Arc: An arc through three control points: start, a point on the arc, end.
    /// </summary>
    public class ArcType : AbstractCurveSegmentType
    {
        public ArcType() : base("Arc")
        {
        }

        public ArcType(XmlNode node) : base(node)
        {
        }
    }
}
