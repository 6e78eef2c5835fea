namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A vertical angle, as the height difference H(target) − H(station) that the approximation
    /// derived from it (with its distance, curvature, refraction and instrument/target heights).
    /// </summary>
    internal class ModelVerticalAngleSurvey : ModelHeightDiffSurvey
    {
        internal ModelVerticalAngleSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override double HeightDifference()
        {
            return observation.ReducedObservation;
        }

        protected override double HeightDifferenceStandardDeviation()
        {
            return observation.ReducedStdObservation;
        }
    }
}
