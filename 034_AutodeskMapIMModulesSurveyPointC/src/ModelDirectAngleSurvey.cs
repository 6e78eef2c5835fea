namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A direction of a terrestrial session: r = t − ω, the bearing t to the target less the unknown
    /// orientation ω of the session.
    /// </summary>
    internal class ModelDirectAngleSurvey : SurveyModel
    {
        internal ModelDirectAngleSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatCoordinate from = observation.FromPoint.Coordinate;
            DatCoordinate to = observation.ToPoint.Coordinate;
            double bearing = AddBearingCoefficients(from, to);
            DatSession session = observation.Session;
            AddColumn(OrientationColumn(session), -1);
            double residual = Tool.CalculateResidual(Tool.TrimRadianCircleAngle(ObservedValue()), bearing,
                                                     Tool.TrimRadianCircleAngle(session.ApproximateOrientation));
            standardDeviation = ObservedStandardDeviation() * Rho;
            return WrapAngle(residual) * Rho;
        }
    }
}
