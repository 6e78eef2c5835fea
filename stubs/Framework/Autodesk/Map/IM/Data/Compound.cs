// Stand-in for the framework's compound of a document: a compound feature class and the class of its parts.
namespace Autodesk.Map.IM.Data
{
    public class Compound
    {
        public Compound(FeatureClass parentFeatureClass, FeatureClass childFeatureClass)
        {
            ParentFeatureClass = parentFeatureClass;
            ChildFeatureClass = childFeatureClass;
        }

        public FeatureClass ParentFeatureClass { get; }

        public FeatureClass ChildFeatureClass { get; }
    }
}
