using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// A path graphic: its geometry in path syntax (M x,y L x,y ... Z), the line weight, and its X and Y scale.
    /// </summary>
    public class Path : GraphicBase
    {
        public string Geometry { get; set; }

        public string LineWeight { get; set; }

        public string ScaleX { get; set; }

        public string ScaleY { get; set; }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            AddElement(doc, node, "Geometry", Geometry);
            AddElement(doc, node, "LineWeight", LineWeight);
            AddElement(doc, node, "ScaleX", ScaleX);
            AddElement(doc, node, "ScaleY", ScaleY);
        }

        public override SymbolDefinitionObject Clone()
        {
            return new Path { Geometry = Geometry, LineWeight = LineWeight, ScaleX = ScaleX, ScaleY = ScaleY };
        }
    }
}
