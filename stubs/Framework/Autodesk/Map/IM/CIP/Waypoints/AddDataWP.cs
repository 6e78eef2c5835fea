// Stand-in for the framework's usage metrics of adding data: the waypoint is written to the trace, nothing is sent.
using System.Diagnostics;

namespace Autodesk.Map.IM.CIP.Waypoints
{
    public static class AddDataWP
    {
        public static void SetWaypoint(string name)
        {
            Trace.WriteLine("Add data: " + name);
        }
    }
}
