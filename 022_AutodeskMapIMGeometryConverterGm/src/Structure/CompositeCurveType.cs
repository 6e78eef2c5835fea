using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:CompositeCurve: curves joined end to end.
    /// </summary>
    public class CompositeCurveType : Node
    {
        public CompositeCurveType() : base("CompositeCurve")
        {
        }

        public CompositeCurveType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the curveMember children. Valid indexes for GetcurveMemberAt run from 0 to
        /// this count minus 1.
        /// </summary>
        public int GetcurveMemberCount() => ChildCount("curveMember");

        public CurvePropertyType GetcurveMemberAt(int index) => new CurvePropertyType(ChildAt("curveMember", index));

        /// <summary>
        /// Members are appended in call order. For a composite curve, each one must start where the
        /// previous one ends.
        /// </summary>
        public void AddcurveMember(CurvePropertyType curveMember) => AppendChild("curveMember", curveMember);
    }
}
