// Stand-in for the framework's pair of a feature class and the id of one of its features.
namespace Autodesk.Map.IM.Data
{
    public class FcFidPair
    {
        public FcFidPair(FeatureClass featureClass, long fid)
        {
            FeatureClass = featureClass;
            FID = fid;
        }

        public FeatureClass FeatureClass { get; }

        public long FID { get; }
    }
}
