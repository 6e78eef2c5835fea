using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:MultiPoint: separate points.
    /// </summary>
    public class MultiPointType : Node
    {
        public MultiPointType() : base("MultiPoint")
        {
        }

        public MultiPointType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only the pointMember children. Valid indexes for GetpointMemberAt run from 0 to
        /// this count minus 1.
        /// </summary>
        public int GetpointMemberCount() => ChildCount("pointMember");

        public PointPropertyType GetpointMemberAt(int index) => new PointPropertyType(ChildAt("pointMember", index));

        public void AddpointMember(PointPropertyType pointMember) => AppendChild("pointMember", pointMember);
    }
}
