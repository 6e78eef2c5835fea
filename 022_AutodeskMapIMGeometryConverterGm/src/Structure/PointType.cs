using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Point: its position.
    /// </summary>
    public class PointType : Node
    {
        public PointType() : base("Point")
        {
        }

        public PointType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Reads only the first pos child, so a point built with two Addpos calls shows just the
        /// first.
        /// </summary>
        public DirectPositionType Getpos() => new DirectPositionType(ChildAt("pos", 0));

        public void Addpos(DirectPositionType pos) => AppendChild("pos", pos);
    }
}
