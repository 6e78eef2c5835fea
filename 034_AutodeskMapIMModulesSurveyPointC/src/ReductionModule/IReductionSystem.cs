namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule
{
    /// <summary>
    /// Reduces measured distances to the projection plane of one coordinate system.
    /// </summary>
    internal interface IReductionSystem
    {
        string ID { get; }

        string Description { get; }

        /// <summary>Gets the radius of the sphere that stands for the earth, in meters.</summary>
        double EarthRadius { get; }

        /// <summary>Reduces a horizontal distance measured at a height to the projection plane.</summary>
        double ReduceHorizontalDistance(HorizontalDistance distance);

        /// <summary>Reduces a slope distance with its vertical angle to the projection plane.</summary>
        double ReduceVerticalDistance(VerticalDistance distance);
    }
}
