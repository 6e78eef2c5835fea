// Stand-in for the framework's utility feature class: a geometry class paired with an attribute class whose rows describe its features.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Utilities
{
    public class UtilityFeatureClass
    {
        public UtilityFeatureClass(FeatureClass geomFeatureClass, FeatureClass attrFeatureClass)
        {
            GeomFeatureClass = geomFeatureClass;
            AttrFeatureClass = attrFeatureClass;
        }

        public FeatureClass GeomFeatureClass { get; }

        public FeatureClass AttrFeatureClass { get; }
    }
}
