namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A slope distance, taken as its horizontal distance.
    /// </summary>
    internal class ModelSlopeDistanceSurvey : ModelDistanceSurvey
    {
        internal ModelSlopeDistanceSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

    }
}
