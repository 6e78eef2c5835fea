/*
 * Models an observed height of one point. The point's height unknown has a coefficient of 1, and
 * the residual is observed minus current height, scaled by 1000.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// An observed height of a point (a moveable fixpoint).
    /// </summary>
    internal class ModelHeightAboveSeaSurvey : SurveyModel
    {
        internal ModelHeightAboveSeaSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate point = observation.FromPoint.Coordinate;
            AddCoordinate(point, DatCoordinate.Axis.Height, 1);
            standardDeviation = ObservedStandardDeviation() * 1000;
            // For example, observed 50.012 against a current height of 50.000 gives 12.
            return (ObservedValue() - point[DatCoordinate.Axis.Height]) * 1000;
        }
    }
}
