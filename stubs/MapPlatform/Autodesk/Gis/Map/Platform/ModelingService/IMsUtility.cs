// Stand-in for the map platform's modeling utility: a utility's line and point structure classes and its utility classes.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IMsUtility
    {
        internal IMsUtility(IMsUtilityClass pointStructureClass, IMsUtilityClass lineStructureClass)
        {
            PointStructureClass = pointStructureClass;
            LineStructureClass = lineStructureClass;
        }

        public IMsUtilityClass PointStructureClass { get; }

        public IMsUtilityClass LineStructureClass { get; }

        public IList<IMsUtilityClass> UtilityClasses { get; } = new List<IMsUtilityClass>();
    }
}
