// Stand-in for the framework's usage waypoints of embedded databases: the waypoints reached, kept in memory.
using System.Collections.Generic;

namespace Autodesk.Map.IM.CIP.Waypoints
{
    public static class EmbeddedDatabaseWP
    {
        public static IList<string> Reached { get; } = new List<string>();

        public static void SetWaypoint(string name)
        {
            Reached.Add(name);
        }
    }
}
