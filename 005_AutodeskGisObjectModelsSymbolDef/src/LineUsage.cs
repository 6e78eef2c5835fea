using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// Marks a simple symbol as drawn along lines, and how its angle is taken.
    /// </summary>
    public class LineUsage : SymbolDefinitionObject
    {
        public string AngleControl { get; set; }

        public string Angle { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddElement(doc, node, "AngleControl", AngleControl);
            AddElement(doc, node, "Angle", Angle);
        }

        public override SymbolDefinitionObject Clone()
        {
            return new LineUsage { AngleControl = AngleControl, Angle = Angle };
        }
    }
}
