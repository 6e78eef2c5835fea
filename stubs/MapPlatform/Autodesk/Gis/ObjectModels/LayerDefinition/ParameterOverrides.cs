// Stand-in for the layer definition object model's parameter overrides of a symbol instance, held in memory.
using System.Collections.Generic;

namespace Autodesk.Gis.ObjectModels.LayerDefinition
{
    public class ParameterOverrides
    {
        public IList<Override> Overrides { get; } = new List<Override>();
    }
}
