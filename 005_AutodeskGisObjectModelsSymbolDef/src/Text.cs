/*
 * Describes one text graphic by six string properties, each an expression. AddToDom writes them as
 * child elements in a fixed order: Content, Height, PositionX, PositionY, HorizontalAlignment,
 * VerticalAlignment. Clone copies all six.
 */
using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// A text graphic: its content, font height and position, and its alignment about the position.
    /// </summary>
    public class Text : GraphicBase
    {
        public string Content { get; set; }

        public string Height { get; set; }

        public string PositionX { get; set; }

        public string PositionY { get; set; }

        public string HorizontalAlignment { get; set; }

        public string VerticalAlignment { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            // The order of these calls sets the order of the elements in the written XML.
            // Reordering them changes the output.
            AddElement(doc, node, "Content", Content);
            AddElement(doc, node, "Height", Height);
            AddElement(doc, node, "PositionX", PositionX);
            AddElement(doc, node, "PositionY", PositionY);
            AddElement(doc, node, "HorizontalAlignment", HorizontalAlignment);
            AddElement(doc, node, "VerticalAlignment", VerticalAlignment);
        }

        public override SymbolDefinitionObject Clone()
        {
            // Strings are immutable, so copying the references already gives an independent copy.
            return new Text { Content = Content, Height = Height, PositionX = PositionX, PositionY = PositionY,
                HorizontalAlignment = HorizontalAlignment, VerticalAlignment = VerticalAlignment };
        }
    }
}
