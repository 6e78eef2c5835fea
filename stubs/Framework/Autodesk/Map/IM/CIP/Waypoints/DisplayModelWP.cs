// Stand-in for the framework's usage metrics of display models: the figures of a load are written to the trace, nothing is sent.
using System.Diagnostics;

namespace Autodesk.Map.IM.CIP.Waypoints
{
    public static class DisplayModelWP
    {
        public static void SetWaypoint(int layerCount, int mapCount, double seconds)
        {
            Trace.WriteLine(string.Format("Display model loaded: {0} layers in {1} maps, {2:0.###} s", layerCount, mapCount, seconds));
        }
    }
}
