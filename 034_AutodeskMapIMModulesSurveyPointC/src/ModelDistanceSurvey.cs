/*
 * Models a distance observation in the plane for the least-squares adjustment. ComputeResidual
 * reduces the observation on first use, computes the current distance from the two points'
 * approximate coordinates, and adds one coefficient per coordinate. It then returns observed minus
 * computed, scaled by 1000.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A horizontal distance between two points, s = √(ΔE² + ΔN²); the observation is the distance
    /// reduced to the projection plane.
    /// </summary>
    internal abstract class ModelDistanceSurvey : SurveyModel
    {
        protected ModelDistanceSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            // A NaN marks a distance that is not yet reduced, so the reduction runs once and later
            // calls reuse the value.
            if (double.IsNaN(observation.ReducedObservation))
            {
                observation.ReduceDistance();
            }
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            double deltaEast = to[DatCoordinate.Axis.East] - from[DatCoordinate.Axis.East];
            double deltaNorth = to[DatCoordinate.Axis.North] - from[DatCoordinate.Axis.North];
            double distance = System.Math.Sqrt(deltaEast * deltaEast + deltaNorth * deltaNorth);
            // The partial derivatives are ±ΔE/s and ±ΔN/s. For example, from (0,0) to (3,4) gives
            // s = 5, so the target gets 0.6 and 0.8 and the station gets −0.6 and −0.8.
            AddCoordinate(from, DatCoordinate.Axis.East, -deltaEast / distance);
            AddCoordinate(from, DatCoordinate.Axis.North, -deltaNorth / distance);
            AddCoordinate(to, DatCoordinate.Axis.East, deltaEast / distance);
            AddCoordinate(to, DatCoordinate.Axis.North, deltaNorth / distance);
            standardDeviation = ValueOr(observation.ReducedStdObservation, ObservedStandardDeviation()) * 1000;
            // A reduced distance of 5.002 against a computed 5 gives a residual of 2.
            return (observation.ReducedObservation - distance) * 1000;
        }
    }
}
