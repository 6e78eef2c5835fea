// Stand-in for the layer definition object model's symbol instance: a symbol definition (inline or by resource id) as a rule draws it.
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.ObjectModels.LayerDefinition
{
    public class SymbolInstance
    {
        /// <summary>The inline definition; null when the instance refers to one by ResourceId.</summary>
        public SymbolDefinitionBase SymbolDefinition { get; set; }

        public string ResourceId { get; set; }

        public GeometryContextType GeometryContext { get; set; }

        public SizeContext SizeContext { get; set; }

        public string ScaleX { get; set; } = "1.0";

        public string ScaleY { get; set; } = "1.0";

        public ParameterOverrides ParameterOverrides { get; } = new ParameterOverrides();
    }
}
