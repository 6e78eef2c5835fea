// Stand-in for the map platform's modeling schema: its classes and utilities.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class ISchema
    {
        internal ISchema(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Description { get; set; }

        public IMsClassCollection ClassCollection { get; } = new IMsClassCollection();

        public IList<IMsUtility> UtilityCollection { get; } = new List<IMsUtility>();
    }
}
