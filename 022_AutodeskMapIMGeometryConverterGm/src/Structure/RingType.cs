using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Ring: closed curves joined end to end.
    /// </summary>
    public class RingType : Node
    {
        public RingType() : base("Ring")
        {
        }

        public RingType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the curveMember children. Taken in order, the members must close: the last
        /// one ends where the first one starts.
        /// </summary>
        public int GetcurveMemberCount() => ChildCount("curveMember");

        public CurvePropertyType GetcurveMemberAt(int index) => new CurvePropertyType(ChildAt("curveMember", index));

        public void AddcurveMember(CurvePropertyType curveMember) => AppendChild("curveMember", curveMember);
    }
}
