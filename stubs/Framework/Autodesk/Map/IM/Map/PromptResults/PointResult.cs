// Stand-in for the framework's result of a digitize service's point digitizing: the status and the point (null unless it succeeded).
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class PointResult
    {
        public MapPromptStatus MapPromptStatus { get; set; } = MapPromptStatus.None;

        public Point Point { get; set; }
    }
}
