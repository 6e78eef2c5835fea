namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A vertical angle, as the height difference H(target) − H(station) that the approximation
    /// derived from it (with its distance, curvature, refraction and instrument/target heights).
    /// </summary>
    internal class ModelVerticalAngleSurvey : SurveyModel
    {
        internal ModelVerticalAngleSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            AddCoordinate(from, DatCoordinate.Axis.Height, -1);
            AddCoordinate(to, DatCoordinate.Axis.Height, 1);
            standardDeviation = observation.ReducedStdObservation * 1000;
            return (observation.ReducedObservation - (to[DatCoordinate.Axis.Height] - from[DatCoordinate.Axis.Height])) * 1000;
        }
    }
}
