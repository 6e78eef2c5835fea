// Stand-in for the framework's result of a digitize service's polygon digitizing: the status and the polygon (null unless it succeeded).
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class PolygonResult
    {
        public MapPromptStatus MapPromptStatus { get; set; } = MapPromptStatus.None;

        public Polygon Polygon { get; set; }
    }
}
