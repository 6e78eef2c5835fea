using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A point member (gml:pointMember) holding a gml:Point.
    /// </summary>
    public class PointPropertyType : Node
    {
        public PointPropertyType() : base("pointMember")
        {
        }

        public PointPropertyType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Reads only the first Point child. A second AddPoint call adds a Point that this property
        /// never returns.
        /// </summary>
        public PointType Point => new PointType(ChildAt("Point", 0));

        public void AddPoint(PointType point) => AppendChild("Point", point);
    }
}
