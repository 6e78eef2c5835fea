namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A height measured in the frame of a GPS session. About the centres of gravity of the session
    /// (local c, global C): h − c_h = (H − C_H) − ΔH − rotE·(N − C_N) + rotN·(E − C_E).
    /// </summary>
    internal class ModelHeightAboveSeaTransformationSurvey : SurveyModel
    {
        internal ModelHeightAboveSeaTransformationSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double ComputeResidual(out double standardDeviation)
        {
            DatSession session = observation.Session;
            MetaSession meta = session.MetaSession;
            DatCoordinate point = observation.FromPoint.Coordinate;
            double east = ValueOr(point[DatCoordinate.Axis.East] - meta.eastingGlobalCG, 0);
            double north = ValueOr(point[DatCoordinate.Axis.North] - meta.northingGlobalCG, 0);
            double computed = meta.heightLocalCG + point[DatCoordinate.Axis.Height] - meta.heightGlobalCG
                - ValueOr(session.ApproximateDeltaH, 0) - ValueOr(session.ApproximateRotE, 0) * north
                + ValueOr(session.ApproximateRotN, 0) * east;
            AddCoordinate(point, DatCoordinate.Axis.Height, 1);
            AddColumn(meta.HeightTranslationPositionAltimetry, -1);
            AddColumn(meta.EastRotationPositionAltimetry, -north * 1000 / Rho);
            AddColumn(meta.NorthRotationPositionAltimetry, east * 1000 / Rho);
            standardDeviation = ObservedStandardDeviation() * 1000;
            return (ObservedValue() - computed) * 1000;
        }
    }
}
