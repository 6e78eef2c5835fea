namespace Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule
{
    using System;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

    /// <summary>
    /// Reduction on a sphere: a distance is brought to the horizontal (slope distances through
    /// their vertical angle, with earth curvature and refraction), then to sea level, then
    /// multiplied by the scale of the projection at the line's mean position.
    /// </summary>
    internal abstract class SphereReductionSystem : IReductionSystem
    {
        protected SphereReductionSystem(string id, string description, double earthRadius)
        {
            if (!(earthRadius > 0))
            {
                throw new ArgumentException(ReductionModuleResources.ExceptionMsgCanNotCalculateTheSphereEarthRadius, "earthRadius");
            }
            ID = id;
            Description = description;
            EarthRadius = earthRadius;
        }

        public string ID { get; private set; }

        public string Description { get; private set; }

        public double EarthRadius { get; private set; }

        public double ReduceHorizontalDistance(HorizontalDistance distance)
        {
            double seaLevel = distance.Distance * EarthRadius / (EarthRadius + distance.Height);
            return CheckResult(seaLevel * ProjectionScale(
                MeanOfKnown(distance.StationEast, distance.TargetEast), MeanOfKnown(distance.StationNorth, distance.TargetNorth)));
        }

        public double ReduceVerticalDistance(VerticalDistance distance)
        {
            // Half the central angle of the line, reduced by refraction, bends the line of sight
            // (the same term as Tool.ReducedHeightDifferenceSlopeDistance uses).
            double curvature = (1 - distance.RefractionCoefficient) * distance.SlopeDistance * System.Math.Cos(distance.VerticalAngle) / (2 * EarthRadius);
            double horizontal = distance.SlopeDistance * System.Math.Cos(distance.VerticalAngle + curvature);
            double stationHeight = distance.StationGroundHeight + ZeroIfNaN(distance.InstrumentHeight) + ZeroIfNaN(distance.StationUndulation);
            double targetHeight = distance.TargetGroundHeight + ZeroIfNaN(distance.TargetHeight) + ZeroIfNaN(distance.TargetUndulation);
            double seaLevel = horizontal * EarthRadius / (EarthRadius + (stationHeight + targetHeight) / 2);
            return CheckResult(seaLevel * ProjectionScale(
                MeanOfKnown(distance.StationEast, distance.TargetEast), MeanOfKnown(distance.StationNorth, distance.TargetNorth)));
        }

        /// <summary>
        /// Gets the scale of the projection at a position; a position that is not known (NaN)
        /// gives the scale 1.
        /// </summary>
        protected abstract double ProjectionScale(double east, double north);

        private static double MeanOfKnown(double value1, double value2)
        {
            if (double.IsNaN(value1))
            {
                return value2;
            }
            return double.IsNaN(value2) ? value1 : (value1 + value2) / 2;
        }

        private static double ZeroIfNaN(double value)
        {
            return double.IsNaN(value) ? 0.0 : value;
        }

        private static double CheckResult(double reduced)
        {
            if (double.IsNaN(reduced))
            {
                throw new ArgumentException(ReductionModuleResources.ExceptionMsgReducedDistanceShouldNotBeNaN);
            }
            return reduced;
        }
    }
}
