namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System.Collections.Generic;

    /// <summary>
    /// The northing of a point in the frame of a GPS or digitised session.
    /// </summary>
    internal class ModelNorthingCoordTransformationSurvey : ModelCoordTransformationSurvey
    {
        internal ModelNorthingCoordTransformationSurvey(DatMeasure observation, Dictionary<long, int> unknownCoordPos, DatSessions sessions, bool isHorizontal)
            : base(observation, unknownCoordPos, sessions, isHorizontal)
        {
        }

        protected override bool IsEasting
        {
            get { return false; }
        }
    }
}
