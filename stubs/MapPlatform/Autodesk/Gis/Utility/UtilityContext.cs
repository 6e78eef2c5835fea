// Stand-in for the map platform's utility context: the symbol library of the repository the style editor works on, held in memory by resource id.
using System.Collections.Generic;
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.Utility
{
    public class UtilityContext
    {
        public IDictionary<string, SymbolDefinitionBase> SymbolDefinitions { get; } = new Dictionary<string, SymbolDefinitionBase>();
    }
}
