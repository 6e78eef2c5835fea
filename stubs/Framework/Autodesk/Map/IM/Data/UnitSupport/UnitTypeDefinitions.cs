// Stand-in for the framework's catalogue of unit kinds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class UnitTypeDefinitions
    {
        public static UnitTypeDefinition UnitTypeDef(MeasuringUnitType unitType)
        {
            return new UnitTypeDefinition(unitType);
        }

        /// <summary>Every unit kind, by its name for users.</summary>
        public static IList<UnitTypeDefinition> SortedUnitTypeDefs()
        {
            return Enum.GetValues(typeof(MeasuringUnitType)).Cast<MeasuringUnitType>().Distinct()
                .Select(UnitTypeDef).OrderBy(d => d.DefaultCaption, StringComparer.CurrentCulture).ToList();
        }
    }
}
