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

        /// <summary>The feature's attribute values; none when the feature was made from its geometry only.</summary>
        public Attributes Attributes { get; set; } = new Attributes(new Attribute[0], null);

        /// <summary>The text users see for the feature: its class caption and FID.</summary>
        public string GetStringForUser()
        {
            return (FeatureClass == null ? string.Empty : FeatureClass.Name + " ") + FID;
        }
    }
}
