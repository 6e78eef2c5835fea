// Stand-in for the framework's relations of a document, held in memory and found by feature class.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class RelationCollection
    {
        private readonly List<Relation> relations = new List<Relation>();

        public void Add(Relation relation)
        {
            relations.Add(relation);
        }

        /// <summary>The relations in which the class is the parent (when asked) or the child (when asked).</summary>
        public IList<Relation> this[string featureClassName, bool asParent, bool asChild]
        {
            get
            {
                return relations.Where(r => (asParent && Is(r.ParentFeatureClass, featureClassName)) || (asChild && Is(r.ChildFeatureClass, featureClassName))).ToList();
            }
        }

        private static bool Is(FeatureClass featureClass, string name) => featureClass != null && string.Equals(featureClass.Name, name, StringComparison.OrdinalIgnoreCase);
    }
}
