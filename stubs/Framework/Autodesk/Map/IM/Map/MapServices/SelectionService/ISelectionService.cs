// Stand-in for the framework's selection service contract: lets the user pick features in the map.
using Autodesk.Map.IM.Map.PromptResults;

namespace Autodesk.Map.IM.Map.MapServices.SelectionService
{
    public interface ISelectionService : IMapService
    {
        MapPromptFeatureResult SelectFeature(string promptMessage);

        MapPromptFeatureResult SelectFeature(string promptMessage, bool returnViews);

        MapPromptFeatureListResult SelectFeatures(string promptMessage);

        MapPromptFeatureListResult SelectFeatures(string promptMessage, bool returnViews);
    }
}
