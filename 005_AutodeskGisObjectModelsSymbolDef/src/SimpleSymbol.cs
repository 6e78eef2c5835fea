using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// One part of a compound symbol: an inline simple symbol definition or the resource id of one.
    /// </summary>
    public class SimpleSymbol : SymbolDefinitionObject
    {
        public SimpleSymbolDefinition SimpleSymbolDefinition { get; set; }

        public string ResourceId { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddChild(doc, node, "SimpleSymbolDefinition", SimpleSymbolDefinition);
            if (ResourceId != null)
                AddElement(doc, node, "ResourceId", ResourceId);
        }

        public override SymbolDefinitionObject Clone()
        {
            return new SimpleSymbol { SimpleSymbolDefinition = (SimpleSymbolDefinition)SimpleSymbolDefinition?.Clone(), ResourceId = ResourceId };
        }
    }
}
