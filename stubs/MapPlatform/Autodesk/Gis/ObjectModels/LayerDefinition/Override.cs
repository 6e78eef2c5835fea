// Stand-in for the layer definition object model's parameter override: a symbol instance's own value for one parameter of one symbol.
namespace Autodesk.Gis.ObjectModels.LayerDefinition
{
    public class Override
    {
        public string SymbolName { get; set; }

        public string ParameterIdentifier { get; set; }

        public string ParameterValue { get; set; }
    }
}
