using System.Text.RegularExpressions;
using System.Xml;
using Autodesk.Map.IM.Exchange.XmlSpy2008Schema.Types;

namespace Autodesk.Map.IM.GeometryConverter.Gml.Structure
{
    /// <summary>
    /// A gml:pos (also lowerCorner, upperCorner): coordinates separated by spaces;
    /// line breaks and runs of blanks between them count as one space.
    /// </summary>
    public class DirectPositionType : Node
    {
        public DirectPositionType() : base("pos")
        {
        }

        public DirectPositionType(XmlNode node) : base(node)
        {
        }

        public SchemaString Value => new SchemaString(Regex.Replace(DomNode.InnerText.Trim(), @"\s+", " "));

        public void SetValue(SchemaString value)
        {
            DomNode.InnerText = value.Value;
        }
    }
}
