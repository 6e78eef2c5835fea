// Stand-in for the framework's spatial mask text of a database relate query: the chosen relations joined by '+' ("TOUCH+INSIDE").
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Map
{
    public static class Spatial_Mask
    {
        private static readonly string[] Names = { "ANYINTERACT", "INSIDE", "COVEREDBY", "TOUCH", "OVERLAPBDYDISJOINT", "OVERLAPBDYINTERSECT", "EQUAL", "CONTAINS", "COVERS", "ON" };

        /// <summary>The relations chosen, in the order of the parameters.</summary>
        public class Struct
        {
            public bool AnyInteract, Inside, CoveredBy, Touch, OverlapByDisjoint, OverlapByIntersect, Equal, Contains, Covers, On;
        }

        public static string GetString(bool anyInteract, bool inside, bool coveredBy, bool touch, bool overlapByDisjoint, bool overlapByIntersect, bool equal, bool contains, bool covers, bool on)
        {
            bool[] chosen = { anyInteract, inside, coveredBy, touch, overlapByDisjoint, overlapByIntersect, equal, contains, covers, on };
            return string.Join("+", Names.Where((name, i) => chosen[i]));
        }

        public static Struct GetStruct(string mask)
        {
            var parts = new HashSet<string>((mask ?? string.Empty).Split('+').Select(p => p.Trim()), StringComparer.OrdinalIgnoreCase);
            return new Struct
            {
                AnyInteract = parts.Contains(Names[0]), Inside = parts.Contains(Names[1]), CoveredBy = parts.Contains(Names[2]),
                Touch = parts.Contains(Names[3]), OverlapByDisjoint = parts.Contains(Names[4]), OverlapByIntersect = parts.Contains(Names[5]),
                Equal = parts.Contains(Names[6]), Contains = parts.Contains(Names[7]), Covers = parts.Contains(Names[8]), On = parts.Contains(Names[9])
            };
        }
    }
}
