/*
 * Models an observed easting of one point. The point's east unknown has a coefficient of 1, and
 * the residual is observed minus current easting, scaled by 1000.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// An observed easting of a point (a moveable fixpoint).
    /// </summary>
    internal class ModelEastingCoordSurvey : SurveyModel
    {
        internal ModelEastingCoordSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate point = observation.FromPoint.Coordinate;
            AddCoordinate(point, DatCoordinate.Axis.East, 1);
            standardDeviation = ObservedStandardDeviation() * 1000;
            // For example, observed 100.005 against a current easting of 100.000 gives 5.
            return (ObservedValue() - point[DatCoordinate.Axis.East]) * 1000;
        }
    }
}
