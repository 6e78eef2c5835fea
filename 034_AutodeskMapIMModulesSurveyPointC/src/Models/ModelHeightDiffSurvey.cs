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

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            AddCoordinate(from, DatCoordinate.Axis.Height, -1);
            AddCoordinate(to, DatCoordinate.Axis.Height, 1);
            standardDeviation = ObservedStandardDeviation() * 1000;
            return (ObservedValue() - (to[DatCoordinate.Axis.Height] - from[DatCoordinate.Axis.Height])) * 1000;
        }
    }
}
