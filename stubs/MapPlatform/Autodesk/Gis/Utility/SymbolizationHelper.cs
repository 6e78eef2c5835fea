// Stand-in for the map platform's symbolization helper: symbol definitions looked up in the utility context's library.
using Autodesk.Gis.ObjectModels.SymbolDefinition;

namespace Autodesk.Gis.Utility
{
    public static class SymbolizationHelper
    {
        /// <summary>The definition stored under the resource id; null when the library has none.</summary>
        public static SymbolDefinitionBase GetSymbolFromResourceId(UtilityContext context, string resourceId)
        {
            SymbolDefinitionBase symbolDef;
            return resourceId != null && context.SymbolDefinitions.TryGetValue(resourceId, out symbolDef) ? symbolDef : null;
        }
    }
}
