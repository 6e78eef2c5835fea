using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A curve member (gml:curveMember and the like) holding a gml:Curve.
    /// </summary>
    public class CurvePropertyType : Node
    {
        public CurvePropertyType() : base("curveMember")
        {
        }

        public CurvePropertyType(XmlNode node) : base(node)
        {
        }

        public int CurveCount => ChildCount("Curve");

        public CurveType Curve => new CurveType(ChildAt("Curve", 0));

        public void AddCurve(CurveType curve) => AppendChild("Curve", curve);
    }
}
