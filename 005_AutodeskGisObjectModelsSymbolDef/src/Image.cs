using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// An image graphic: its size and position, and whether its size follows the symbol instance's scale.
    /// </summary>
    public class Image : GraphicBase
    {
        public string SizeX { get; set; }

        public string SizeY { get; set; }

        public string PositionX { get; set; }

        public string PositionY { get; set; }

        /// <summary>Empty means scalable.</summary>
        public string SizeScalable { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddElement(doc, node, "SizeX", SizeX);
            AddElement(doc, node, "SizeY", SizeY);
            AddElement(doc, node, "PositionX", PositionX);
            AddElement(doc, node, "PositionY", PositionY);
            AddElement(doc, node, "SizeScalable", SizeScalable);
        }

        public override SymbolDefinitionObject Clone()
        {
            return new Image { SizeX = SizeX, SizeY = SizeY, PositionX = PositionX, PositionY = PositionY, SizeScalable = SizeScalable };
        }
    }
}
