namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A horizontal distance measured at the height of the target.
    /// </summary>
    internal class ModelHorizontalDistanceWithTargetHeightSurvey : ModelDistanceSurvey
    {
        internal ModelHorizontalDistanceWithTargetHeightSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

    }
}
