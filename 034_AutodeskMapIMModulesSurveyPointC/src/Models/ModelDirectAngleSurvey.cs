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
            double deltaEast = to[DatCoordinate.Axis.East] - from[DatCoordinate.Axis.East];
            double deltaNorth = to[DatCoordinate.Axis.North] - from[DatCoordinate.Axis.North];
            double factor = Rho / 1000 / (deltaEast * deltaEast + deltaNorth * deltaNorth);
            AddCoordinate(from, DatCoordinate.Axis.East, -deltaNorth * factor);
            AddCoordinate(from, DatCoordinate.Axis.North, deltaEast * factor);
            AddCoordinate(to, DatCoordinate.Axis.East, deltaNorth * factor);
            AddCoordinate(to, DatCoordinate.Axis.North, -deltaEast * factor);
            DatSession session = observation.Session;
            AddColumn(OrientationColumn(session), -1);
            double bearing = Tool.CalculateBearing(from[DatCoordinate.Axis.East], from[DatCoordinate.Axis.North],
                                                   to[DatCoordinate.Axis.East], to[DatCoordinate.Axis.North]);
            double residual = Tool.CalculateResidual(Tool.TrimRadianCircleAngle(ObservedValue()), bearing,
                                                     Tool.TrimRadianCircleAngle(session.ApproximateOrientation));
            standardDeviation = ObservedStandardDeviation() * Rho;
            return WrapAngle(residual) * Rho;
        }
    }
}
