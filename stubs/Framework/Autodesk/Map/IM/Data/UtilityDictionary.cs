// Stand-in for the framework's utility dictionary: the structure type classes of a utility, each with its geometry and attribute class.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class UtilityDictionary
    {
        private readonly Dictionary<FeatureClass, UtilityEntity> entities = new Dictionary<FeatureClass, UtilityEntity>();

        public void Add(FeatureClass structureType, UtilityEntity entity) => entities.Add(structureType, entity);

        /// <summary>The structure type classes of the kind.</summary>
        public IList<FeatureClass> GetFeatureClasses(FeatureClassType type)
        {
            return entities.Keys.Where(c => c.Type == type).ToList();
        }

        /// <summary>The geometry and attribute class of the structure type, or null.</summary>
        public UtilityEntity this[FeatureClass structureType]
        {
            get
            {
                UtilityEntity entity;
                return entities.TryGetValue(structureType, out entity) ? entity : null;
            }
        }
    }
}
