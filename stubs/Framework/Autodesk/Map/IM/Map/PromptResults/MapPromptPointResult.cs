// Stand-in for the framework's result of a map interface point prompt: the point when the status is Ok.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptPointResult : MapPromptResult
    {
        public MapPromptPointResult(PromptStatus status, Point point)
            : base(status)
        {
            Point = point;
        }

        public Point Point { get; }
    }
}
