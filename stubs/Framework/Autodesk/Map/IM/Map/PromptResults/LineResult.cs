// Stand-in for the framework's result of a digitize service's linestring digitizing: the status and the linestring (null unless it succeeded).
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class LineResult
    {
        public MapPromptStatus MapPromptStatus { get; set; } = MapPromptStatus.None;

        public LineString Line { get; set; }
    }
}
