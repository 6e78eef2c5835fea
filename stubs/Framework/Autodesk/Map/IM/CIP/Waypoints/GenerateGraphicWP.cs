// Stand-in for the framework's usage metrics of graphics generation: the figures of a run are written to the trace, nothing is sent.
using System.Diagnostics;

namespace Autodesk.Map.IM.CIP.Waypoints
{
    public static class GenerateGraphicWP
    {
        public static void SetWaypoint(string kind, string drawingOption, int layerCount, int mapCount, double seconds)
        {
            Trace.WriteLine(string.Format("{0} graphics generation ({1}): {2} layers in {3} maps, {4:0.###} s", kind, drawingOption, layerCount, mapCount, seconds));
        }
    }
}
