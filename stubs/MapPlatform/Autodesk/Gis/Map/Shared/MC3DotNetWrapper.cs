// Stand-in for the map platform's usage-data (waypoint) wrapper: waypoints, states and attributes held in memory, sent nowhere.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Shared
{
    public static class MC3DotNetWrapper
    {
        public class mgMLWaypoint
        {
            public mgMLWaypoint(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public List<mgMLState> States { get; } = new List<mgMLState>();

            public void AddState(mgMLState state) => States.Add(state);
        }

        public class mgMLState
        {
            public mgMLState(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public List<mgMLAttribute> Attributes { get; } = new List<mgMLAttribute>();

            public void AddAttribute(mgMLAttribute attribute) => Attributes.Add(attribute);
        }

        public class mgMLAttribute
        {
            public mgMLAttribute(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; }

            public string Value { get; }
        }
    }
}
