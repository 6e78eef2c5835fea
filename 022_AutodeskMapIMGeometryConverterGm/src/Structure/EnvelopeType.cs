using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:Envelope: two pos elements, or a lowerCorner and an upperCorner.
    /// </summary>
    public class EnvelopeType : Node
    {
        public EnvelopeType() : base("Envelope")
        {
        }

        public EnvelopeType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// Counts only pos children. An envelope written with lowerCorner and upperCorner has a
        /// count of 0 here.
        /// </summary>
        public int posCount => ChildCount("pos");

        public DirectPositionType GetposAt(int index) => new DirectPositionType(ChildAt("pos", index));

        public void Addpos(DirectPositionType pos) => AppendChild("pos", pos);

        public bool HaslowerCorner() => ChildCount("lowerCorner") > 0;

        public bool HasupperCorner() => ChildCount("upperCorner") > 0;

        /// <summary>
        /// Always reads the first lowerCorner child, so call HaslowerCorner first. The same rule
        /// holds for upperCorner.
        /// </summary>
        public DirectPositionType lowerCorner => new DirectPositionType(ChildAt("lowerCorner", 0));

        public DirectPositionType upperCorner => new DirectPositionType(ChildAt("upperCorner", 0));
    }
}
