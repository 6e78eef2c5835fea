/*
 * Carries one horizontal distance to ReduceHorizontalDistance, where SphereReductionSystem scales
 * it to sea level by Distance·R/(R+Height), then by the projection scale at the mean end position.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule
{
    /// <summary>A horizontal distance, the height it was measured at and the positions of its ends.</summary>
    internal class HorizontalDistance
    {
        internal HorizontalDistance(double distance, double height, double stationEast, double stationNorth,
                                    double targetEast, double targetNorth)
        {
            Distance = distance;
            Height = height;
            StationEast = stationEast;
            StationNorth = stationNorth;
            // A NaN end coordinate is skipped, so the mean becomes the other end's value:
            // TargetEast NaN and StationEast 600100 give east 600100.
            TargetEast = targetEast;
            TargetNorth = targetNorth;
        }

        internal double Distance { get; private set; }

        internal double Height { get; private set; }

        internal double StationEast { get; private set; }

        internal double StationNorth { get; private set; }

        internal double TargetEast { get; private set; }

        internal double TargetNorth { get; private set; }
    }
}
