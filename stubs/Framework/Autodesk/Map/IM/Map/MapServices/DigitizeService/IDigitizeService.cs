// Stand-in for the framework's digitize service contract: lets the user digitize a point, line or polygon in the map.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Map.PromptResults;

namespace Autodesk.Map.IM.Map.MapServices.DigitizeService
{
    public interface IDigitizeService : IMapService
    {
        PointResult DigitizePoint(int connectionHandle, string prompt, string featureTableName, int noDimensions);

        LineResult DigitizeLineString(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne);

        PolygonResult DigitizePolygon(int connectionHandle, string prompt, string featureTableName, int noDimensions, bool onlyOne);

        /// <summary>Whether the service can digitize for the feature class.</summary>
        bool CanExecute(FeatureClass featureClass);
    }
}
