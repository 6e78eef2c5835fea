using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Marks a simple symbol as drawn at points.
    /// </summary>
    public class PointUsage : SymbolDefinitionObject
    {
        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
        }

        public override SymbolDefinitionObject Clone()
        {
            return new PointUsage();
        }
    }
}
