using System.Xml;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A curve segment given by its control points: pos elements or one posList.
    /// </summary>
    public abstract class AbstractCurveSegmentType : Node
    {
        protected AbstractCurveSegmentType(string localName) : base(localName)
        {
        }

        protected AbstractCurveSegmentType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// This counts pos children only. A segment written with one posList has posCount zero, so
        /// readers must check posListCount as well.
        /// </summary>
        public int posCount => ChildCount("pos");

        public int GetposCount() => posCount;

        /// <summary>
        /// Each call builds a new wrapper over the index-th pos child.
        /// </summary>
        public DirectPositionType GetposAt(int index) => new DirectPositionType(ChildAt("pos", index));

        public void Addpos(DirectPositionType pos) => AppendChild("pos", pos);

        public int posListCount => ChildCount("posList");

        public DirectPositionListType GetposListAt(int index) => new DirectPositionListType(ChildAt("posList", index));
    }
}
