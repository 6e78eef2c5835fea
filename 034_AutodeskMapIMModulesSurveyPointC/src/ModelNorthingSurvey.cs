/*
 * Models an observed northing of one point. The point's north unknown has a coefficient of 1, and
 * the residual is observed minus current northing, scaled by 1000.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// An observed northing of a point (a moveable fixpoint).
    /// </summary>
    internal class ModelNorthingSurvey : SurveyModel
    {
        internal ModelNorthingSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate point = observation.FromPoint.Coordinate;
            AddCoordinate(point, DatCoordinate.Axis.North, 1);
            standardDeviation = ObservedStandardDeviation() * 1000;
            // For example, observed 200.003 against a current northing of 200.000 gives 3.
            return (ObservedValue() - point[DatCoordinate.Axis.North]) * 1000;
        }
    }
}
