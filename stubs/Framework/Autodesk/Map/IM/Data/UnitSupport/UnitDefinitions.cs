// Stand-in for the framework's unit catalogue: one shared definition per unit.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class UnitDefinitions
    {
        private static readonly Dictionary<MeasuringUnit, UnitDefinition> Definitions = new Dictionary<MeasuringUnit, UnitDefinition>();

        public static UnitDefinition UnitDef(MeasuringUnit unit)
        {
            lock (Definitions)
            {
                UnitDefinition definition;
                if (!Definitions.TryGetValue(unit, out definition))
                {
                    definition = new UnitDefinition(unit);
                    Definitions.Add(unit, definition);
                }
                return definition;
            }
        }
    }
}
