// Stand-in for the framework's utility dictionary: the utility classes of a utility, each a geometry class with its attribute class.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class UtilityDictionary
    {
        private readonly List<UtilityEntity> entities = new List<UtilityEntity>();

        public void Add(UtilityEntity entity) => entities.Add(entity);

        /// <summary>The geometry classes of the kind.</summary>
        public IList<FeatureClass> GetFeatureClasses(FeatureClassType type)
        {
            return entities.Select(e => e.GeomFeatureClass).Where(c => c.Type == type).ToList();
        }

        /// <summary>The utility class of the geometry class, or null.</summary>
        public UtilityEntity this[FeatureClass geomFeatureClass] => entities.FirstOrDefault(e => e.GeomFeatureClass == geomFeatureClass);
    }
}
