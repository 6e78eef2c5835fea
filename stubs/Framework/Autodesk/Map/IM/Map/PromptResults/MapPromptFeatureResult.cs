// Stand-in for the framework's result of a feature pick: the feature and, at the pick point, the vertex index (-1 when unknown).
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptFeatureResult
    {
        public MapPromptFeatureResult(MapPromptStatus status, Feature feature, int pointIndex, int segmentIndex)
        {
            Status = status;
            Feature = feature;
            PointIndex = pointIndex;
        }

        public MapPromptStatus Status { get; }

        public Feature Feature { get; }

        public int PointIndex { get; }
    }
}
