using System.Text.RegularExpressions;
using System.Xml;
using Autodesk.Map.IM.Exchange.XmlSpy2008Schema.Types;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:posList: the coordinates of several positions separated by spaces.
    /// </summary>
    public class DirectPositionListType : Node
    {
        public DirectPositionListType(XmlNode node) : base(node)
        {
        }

        /// <summary>Line breaks and runs of blanks between the coordinates count as one space.</summary>
        public SchemaString Value => new SchemaString(Regex.Replace(DomNode.InnerText.Trim(), @"\s+", " "));
    }
}
