using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Marks a simple symbol as drawn in areas.
    /// </summary>
    public class AreaUsage : SymbolDefinitionObject
    {
        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
        }

        public override SymbolDefinitionObject Clone()
        {
            return new AreaUsage();
        }
    }
}
