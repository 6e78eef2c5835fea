// Stand-in for the framework's utility class: a geometry feature class and the attribute feature class that describes it.
namespace Autodesk.Map.IM.Data
{
    public class UtilityEntity
    {
        public UtilityEntity(FeatureClass geomFeatureClass, FeatureClass attrFeatureClass)
        {
            GeomFeatureClass = geomFeatureClass;
            AttrFeatureClass = attrFeatureClass;
        }

        public FeatureClass GeomFeatureClass { get; }

        public FeatureClass AttrFeatureClass { get; }
    }
}
