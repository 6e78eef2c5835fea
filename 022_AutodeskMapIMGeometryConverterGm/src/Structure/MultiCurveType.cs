using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:MultiCurve: separate curves.
    /// </summary>
    public class MultiCurveType : Node
    {
        public MultiCurveType() : base("MultiCurve")
        {
        }

        public MultiCurveType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the curveMember children. Unlike a composite curve, the members need not
        /// touch, and their order carries no geometry.
        /// </summary>
        public int GetcurveMemberCount() => ChildCount("curveMember");

        public CurvePropertyType GetcurveMemberAt(int index) => new CurvePropertyType(ChildAt("curveMember", index));

        public void AddcurveMember(CurvePropertyType curveMember) => AppendChild("curveMember", curveMember);
    }
}
