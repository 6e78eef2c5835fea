// Stand-in for the map platform's merge tool feature: a modified feature as the merge tool lists it.
namespace Autodesk.Map.GeoSpatialManager.MergeTool.Model
{
    public class FeatureModel
    {
        public FeatureModel(string featureClassName, long featureId)
        {
            FeatureClassName = featureClassName;
            FeatureID = featureId;
        }

        public string FeatureClassName { get; }

        public long FeatureID { get; }
    }
}
