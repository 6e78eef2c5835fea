// Stand-in for the framework's result of a line digitizing.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptLineStringResult
    {
        public MapPromptLineStringResult(MapPromptStatus status, LineString lineString)
        {
            Status = status;
            LineString = lineString;
        }

        public MapPromptStatus Status { get; }

        public LineString LineString { get; }
    }
}
