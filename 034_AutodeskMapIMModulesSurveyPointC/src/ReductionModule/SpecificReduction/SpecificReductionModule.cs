/*
 * Maps a system ID, compared ordinally without regard to case, to a new SwissReductionSystem for
 * either Swiss ID; any other ID, null included, gives null.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule.SpecificReduction
{
    using System;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

    /// <summary>
    /// The reduction systems built into the module: the Swiss projections CH1903 LV03 and
    /// CH1903+ LV95.
    /// </summary>
    internal class SpecificReductionModule : IReductionModule
    {
        public string Name
        {
            get { return ReductionModuleResources.ModuleNameSpecificReduction; }
        }

        public IReductionSystem GetReductionSystem(string systemID)
        {
            if (String.Equals(systemID, "CH1903LV03", StringComparison.OrdinalIgnoreCase))
            {
                // 600000.0 is the central easting: east 630000 gives scale 1 +
                // 30000²/(2·6378815.904²) ≈ 1.0000111.
                return new SwissReductionSystem("CH1903LV03", ReductionModuleResources.ReductionSystemDescriptionCH1903LV03, 600000.0);
            }
            if (String.Equals(systemID, "CH1903LV95", StringComparison.OrdinalIgnoreCase))
            {
                // Each call builds a fresh instance, and only the central easting differs between
                // the two.
                return new SwissReductionSystem("CH1903LV95", ReductionModuleResources.ReductionSystemDescriptionCH1903LV95, 2600000.0);
            }
            return null;
        }
    }
}
