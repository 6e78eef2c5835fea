namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule.UniversalReduction
{
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

    /// <summary>
    /// Reduction systems named by the code of a coordinate system of the map's coordinate system
    /// library. That library is not part of this program, so no code is known here and every ID
    /// gives no system (the project then reports NoReductionSystemException).
    /// </summary>
    internal class UniversalReductionModule : IReductionModule
    {
        public string Name
        {
            get { return ReductionModuleResources.ModuleNameUniversalReduction; }
        }

        public IReductionSystem GetReductionSystem(string systemID)
        {
            return null;
        }
    }
}
