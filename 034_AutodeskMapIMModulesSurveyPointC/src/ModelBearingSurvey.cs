/*
 * Builds the observation equation for one bearing measure by comparing the bearing computed
 * between the current station and target coordinates with the observed one.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A bearing (grid azimuth) from a point to its target: t = atan2(ΔE, ΔN).
    /// </summary>
    internal class ModelBearingSurvey : SurveyModel
    {
        internal ModelBearingSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            double bearing = AddBearingCoefficients(from, to);
            standardDeviation = ObservedStandardDeviation() * Rho;
            // The angle difference goes through WrapAngle before it is scaled by Rho. The
            // deviation is scaled by the same factor, so both share one unit.
            return WrapAngle(ObservedValue() - bearing) * Rho;
        }
    }
}
