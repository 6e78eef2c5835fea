using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:segments element: the curve segments of a curve, in order.
    /// </summary>
    public class CurveSegmentArrayPropertyType : Node
    {
        public CurveSegmentArrayPropertyType() : base("segments")
        {
        }

        public CurveSegmentArrayPropertyType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Each count covers one element name only. Adding them up does not give the number of
        /// segments, because LineStringSegment and Arc are not counted here.
        /// </summary>
        public int CircleCount => ChildCount("Circle");

        public int CubicSplineCount => ChildCount("CubicSpline");

        public int BezierCount => ChildCount("Bezier");

        public int BSplineCount => ChildCount("BSpline");

        public int ClothoidCount => ChildCount("Clothoid");

        public int GeodesicCount => ChildCount("Geodesic");

        /// <summary>
        /// Segments are appended in call order, which is their order along the curve, so add them
        /// from start to end.
        /// </summary>
        public void AddLineStringSegment(LineStringSegmentType segment) => AppendChild("LineStringSegment", segment);

        public void AddArc(ArcType arc) => AppendChild("Arc", arc);
    }
}
