using System.Xml;

namespace Autodesk.Gis.ObjectModels.SymbolDefinition
{
    /// <summary>
    /// A symbol made of graphics, the parameters its expressions use, and how it is placed on points, lines and areas.
    /// </summary>
    public class SimpleSymbolDefinition : SymbolDefinitionBase
    {
        public Graphics Graphics { get; set; }

        public ParameterDefinition ParameterDefinition { get; set; }

        /// <summary>Null when the symbol is not used for that kind of geometry.</summary>
        public PointUsage PointUsage { get; set; }

        public LineUsage LineUsage { get; set; }

        public AreaUsage AreaUsage { get; set; }

        protected override void InitializeComplexMembers()
        {
            Graphics = new Graphics();
            ParameterDefinition = new ParameterDefinition();
        }

        public override void AddToDom(XmlDocument doc, XmlElement node)
        {
            base.AddToDom(doc, node);
            AddChild(doc, node, "Graphics", Graphics);
            AddChild(doc, node, "PointUsage", PointUsage);
            AddChild(doc, node, "LineUsage", LineUsage);
            AddChild(doc, node, "AreaUsage", AreaUsage);
            AddChild(doc, node, "ParameterDefinition", ParameterDefinition);
        }

        public override SymbolDefinitionObject Clone()
        {
            return new SimpleSymbolDefinition
            {
                Name = Name,
                Graphics = (Graphics)Graphics?.Clone(),
                ParameterDefinition = (ParameterDefinition)ParameterDefinition?.Clone(),
                PointUsage = (PointUsage)PointUsage?.Clone(),
                LineUsage = (LineUsage)LineUsage?.Clone(),
                AreaUsage = (AreaUsage)AreaUsage?.Clone()
            };
        }
    }
}
