/*
 * Adds nothing to ModelDistanceSurvey, so its residual, coefficients and one-time reduction come
 * unchanged from the base class.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// A horizontal distance.
    /// </summary>
    internal class ModelHorizontalDistanceSurvey : ModelDistanceSurvey
    {
        internal ModelHorizontalDistanceSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

    }
}
