// Stand-in for the framework's result of a pick of several features.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptFeatureListResult
    {
        public MapPromptFeatureListResult(MapPromptStatus status, FeatureList features)
        {
            Status = status;
            Features = features;
        }

        public MapPromptStatus Status { get; }

        public FeatureList Features { get; }
    }
}
