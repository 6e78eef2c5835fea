using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Common base of simple and compound symbol definitions: the named symbol a layer's rule refers to.
    /// </summary>
    public abstract class SymbolDefinitionBase : SymbolDefinitionObject
    {
        public string Name { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddElement(doc, node, "Name", Name);
        }
    }
}
