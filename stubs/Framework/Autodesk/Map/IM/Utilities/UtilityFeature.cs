// Stand-in for the framework's utility feature: a geometry feature and the attribute feature describing it, of one utility class.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Utilities
{
    public class UtilityFeature
    {
        public UtilityFeature(UtilityFeatureClass utilityFeatureClass, Feature geomFeature, Feature attrFeature)
        {
            UtilityFeatureClass = utilityFeatureClass;
            GeomFeature = geomFeature;
            AttrFeature = attrFeature;
        }

        public UtilityFeatureClass UtilityFeatureClass { get; }

        /// <summary>The geometry feature; null when none refers to the attribute feature.</summary>
        public Feature GeomFeature { get; }

        /// <summary>The attribute feature; null when the geometry feature refers to none.</summary>
        public Feature AttrFeature { get; }
    }
}
