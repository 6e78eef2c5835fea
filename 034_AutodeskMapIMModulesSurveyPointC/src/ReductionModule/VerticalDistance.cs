/*
 * Carries one slope measurement to ReduceVerticalDistance. There SphereReductionSystem derives the
 * horizontal distance from SlopeDistance and VerticalAngle plus a curvature and refraction term.
 * It then reduces that distance to sea level at the mean of the two end heights and scales it at
 * the mean end position.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule
{
    /// <summary>
    /// A slope distance with its vertical angle (above the horizon), the ground heights and
    /// instrument/target heights of its ends, their positions, the geoid undulations of both ends
    /// and the refraction coefficient.
    /// </summary>
    internal class VerticalDistance
    {
        internal VerticalDistance(double verticalAngle, double slopeDistance, double stationGroundHeight,
                                  double targetGroundHeight, double instrumentHeight, double targetHeight,
                                  double stationEast, double stationNorth, double targetEast, double targetNorth,
                                  double stationUndulation, double targetUndulation, double refractionCoefficient)
        {
            // Passed to Math.Cos, so it is in radians, and 0 means a level sight.
            VerticalAngle = verticalAngle;
            SlopeDistance = slopeDistance;
            StationGroundHeight = stationGroundHeight;
            TargetGroundHeight = targetGroundHeight;
            // InstrumentHeight, TargetHeight and both undulations count as 0 when NaN. A NaN
            // ground height, however, makes the reduced distance NaN, and the reduction then
            // throws ArgumentException.
            InstrumentHeight = instrumentHeight;
            TargetHeight = targetHeight;
            StationEast = stationEast;
            StationNorth = stationNorth;
            TargetEast = targetEast;
            TargetNorth = targetNorth;
            StationUndulation = stationUndulation;
            TargetUndulation = targetUndulation;
            // Scales the curvature term by (1 − k): with k = 0.13 over 1000 m level,
            // 0.87·1000/(2·6378815.904) ≈ 6.8e-5 rad.
            RefractionCoefficient = refractionCoefficient;
        }

        internal double VerticalAngle { get; private set; }

        internal double SlopeDistance { get; private set; }

        internal double StationGroundHeight { get; private set; }

        internal double TargetGroundHeight { get; private set; }

        internal double InstrumentHeight { get; private set; }

        internal double TargetHeight { get; private set; }

        internal double StationEast { get; private set; }

        internal double StationNorth { get; private set; }

        internal double TargetEast { get; private set; }

        internal double TargetNorth { get; private set; }

        internal double StationUndulation { get; private set; }

        internal double TargetUndulation { get; private set; }

        internal double RefractionCoefficient { get; private set; }
    }
}
