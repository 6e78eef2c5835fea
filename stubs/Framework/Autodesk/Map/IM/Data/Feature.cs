// Stand-in for the framework's feature: one row of a feature class, with its id and geometry.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data
{
    public class Feature
    {
        public Feature(FeatureClass featureClass, long fid, Geometry geometry)
        {
            FeatureClass = featureClass;
            FID = fid;
            Geometry = geometry;
        }

        public FeatureClass FeatureClass { get; }

        public long FID { get; }

        public Geometry Geometry { get; set; }
    }
}
