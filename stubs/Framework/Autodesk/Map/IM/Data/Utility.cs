// Stand-in for the framework's utility (network) of a document: its line and point structure classes and its dictionary of utility classes.
namespace Autodesk.Map.IM.Data
{
    public class Utility
    {
        public FeatureClass LineFeatureClass { get; set; }

        public long LineFeatureClassID => LineFeatureClass?.ID ?? 0;

        public FeatureClass PointFeatureClass { get; set; }

        public long PointFeatureClassID => PointFeatureClass?.ID ?? 0;

        public UtilityDictionary Dictionary { get; } = new UtilityDictionary();
    }
}
