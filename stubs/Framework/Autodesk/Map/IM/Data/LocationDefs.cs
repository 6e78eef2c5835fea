// Stand-in for the framework's location definitions of a document: which feature classes are left out of the topobase relations it builds.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data
{
    public class LocationDefs
    {
        /// <summary>The names (or name prefixes) of the feature classes left out of the relations.</summary>
        public ICollection<string> ExcludedFeatureClasses { get; } = new HashSet<string>();

        public void ExcludeFeatureClassesFromAddingToTBRelation(string featureClassName)
        {
            ExcludedFeatureClasses.Add(featureClassName);
        }
    }
}
