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
            double deltaEast = to[DatCoordinate.Axis.East] - from[DatCoordinate.Axis.East];
            double deltaNorth = to[DatCoordinate.Axis.North] - from[DatCoordinate.Axis.North];
            double factor = Rho / 1000 / (deltaEast * deltaEast + deltaNorth * deltaNorth);
            AddCoordinate(from, DatCoordinate.Axis.East, -deltaNorth * factor);
            AddCoordinate(from, DatCoordinate.Axis.North, deltaEast * factor);
            AddCoordinate(to, DatCoordinate.Axis.East, deltaNorth * factor);
            AddCoordinate(to, DatCoordinate.Axis.North, -deltaEast * factor);
            double bearing = Tool.CalculateBearing(from[DatCoordinate.Axis.East], from[DatCoordinate.Axis.North],
                                                   to[DatCoordinate.Axis.East], to[DatCoordinate.Axis.North]);
            standardDeviation = ObservedStandardDeviation() * Rho;
            return WrapAngle(ObservedValue() - bearing) * Rho;
        }
    }
}
