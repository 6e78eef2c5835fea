using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// A symbol parameter: graphics refer to it as %Identifier%; its default value holds unless an instance overrides it.
    /// </summary>
    public class Parameter : SymbolDefinitionObject
    {
        public string Identifier { get; set; }

        public string DefaultValue { get; set; }

        public string Description { get; set; }

        public DataType DataType { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddElement(doc, node, "Identifier", Identifier);
            AddElement(doc, node, "DefaultValue", DefaultValue);
            AddElement(doc, node, "Description", Description);
            AddElement(doc, node, "DataType", DataType.ToString());
        }

        public override SymbolDefinitionObject Clone()
        {
            return new Parameter { Identifier = Identifier, DefaultValue = DefaultValue, Description = Description, DataType = DataType };
        }
    }
}
