// Stand-in for the map platform's base of usage-data waypoints: a reached waypoint is kept in memory, nothing is sent.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Shared
{
    public class WrapperWP
    {
        protected MC3DotNetWrapper.mgMLWaypoint mWaypoint;

        /// <summary>Whether usage data is recorded in this session.</summary>
        protected bool mbMC3Enabled = true;

        /// <summary>The waypoints reached in this session, in order.</summary>
        public static List<MC3DotNetWrapper.mgMLWaypoint> Reached { get; } = new List<MC3DotNetWrapper.mgMLWaypoint>();

        public void WpReached()
        {
            if (mWaypoint != null) Reached.Add(mWaypoint);
        }
    }
}
