/*
 * Models a height difference from station to target. HeightDifference and
 * HeightDifferenceStandardDeviation supply the observed values, and ModelVerticalAngleSurvey
 * overrides them to use the reduced observation. ComputeResidual adds the height coefficients and
 * returns metres scaled to millimetres.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A levelled height difference H(target) − H(station).
    /// </summary>
    internal class ModelHeightDiffSurvey : SurveyModel
    {
        internal ModelHeightDiffSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        /// <summary>Gets the observed height difference (meters).</summary>
        protected virtual double HeightDifference()
        {
            // Virtual so that subclasses can supply a derived height difference instead.
            return ObservedValue();
        }

        /// <summary>Gets the standard deviation of the height difference (meters).</summary>
        protected virtual double HeightDifferenceStandardDeviation()
        {
            return ObservedStandardDeviation();
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            // Raising the station lowers the difference and raising the target raises it, hence −1
            // and +1.
            AddCoordinate(from, DatCoordinate.Axis.Height, -1);
            AddCoordinate(to, DatCoordinate.Axis.Height, 1);
            standardDeviation = HeightDifferenceStandardDeviation() * 1000;
            // For a station at 10.000, a target at 12.000 and an observed 2.004, the residual is
            // (2.004 − 2.000) × 1000 = 4.
            return (HeightDifference() - (to[DatCoordinate.Axis.Height] - from[DatCoordinate.Axis.Height])) * 1000;
        }
    }
}
