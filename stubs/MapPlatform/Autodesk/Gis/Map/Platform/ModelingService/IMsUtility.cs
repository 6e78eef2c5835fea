// Stand-in for the map platform's modeling utility: a utility's line and point structure classes and its utility classes.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IMsUtility
    {
        internal IMsUtility()
        {
        }

        public IList<IMsUtilityClass> UtilityClasses { get; } = new List<IMsUtilityClass>();
    }
}
