namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule
{
    /// <summary>A source of reduction systems, looked up by system ID.</summary>
    internal interface IReductionModule
    {
        /// <summary>Gets the display name of the module.</summary>
        string Name { get; }

        /// <summary>Gets the reduction system with the given ID, or null when the module has none.</summary>
        IReductionSystem GetReductionSystem(string systemID);
    }
}
