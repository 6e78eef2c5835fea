// Stand-in for the framework's feature: one row of a feature class, with its id, geometry and attribute values.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data
{
    public class Feature
    {
        private Attributes attributes;

        public Feature(FeatureClass featureClass, long fid, Geometry geometry)
        {
            FeatureClass = featureClass;
            FID = fid;
            Geometry = geometry;
        }

        /// <summary>A feature of the class with no values yet: every attribute NULL.</summary>
        public Feature(FeatureClass featureClass, long fid)
            : this(featureClass, fid, null)
        {
        }

        public FeatureClass FeatureClass { get; }

        public long FID { get; }

        public Geometry Geometry { get; set; }

        /// <summary>The features related to this one as its children.</summary>
        public IList<Feature> ChildFeatures { get; } = new List<Feature>();

        /// <summary>The feature's values, one attribute per column of its class (none while the class's database is closed).</summary>
        public Attributes Attributes
        {
            get
            {
                if (attributes == null)
                {
                    bool open = FeatureClass != null && FeatureClass.Connection != null && FeatureClass.Connection.IsOpen;
                    attributes = new Attributes(open ? FeatureClass.Attributes.Select(a => new Attribute(a.Name, a.Type)) : Enumerable.Empty<Attribute>(), null);
                }
                return attributes;
            }
            set { attributes = value; }
        }

        /// <summary>Copies the value of the attribute to the attribute of the same name of the target; false when either has none.</summary>
        public bool TryCopyValueTo(string attributeName, Feature target, bool markModified)
        {
            Attribute source, destination;
            if (target == null || !Attributes.TryGet(attributeName, out source) || !target.Attributes.TryGet(attributeName, out destination))
                return false;
            destination.Value = source.Value;
            destination.Modified = markModified;
            return true;
        }

        /// <summary>The labels of the feature: the rows of the connection's label classes whose FID_PARENT is its id.</summary>
        public FeatureList LabelChildFeatures
        {
            get
            {
                var labels = new FeatureList();
                foreach (FeatureClass labelClass in FeatureClass.Connection.FeatureClasses.Where(c => c.Type == FeatureClassType.Label))
                {
                    if (!new DBTable(FeatureClass.Connection, labelClass.Name).Attributes.Contains("FID_PARENT"))
                        continue;
                    labels.AddRange(FeatureClass.Connection.QueryRows("SELECT FID FROM " + labelClass.Name + " WHERE FID_PARENT = @P1", FID)
                        .Select(r => labelClass.GetFeature(System.Convert.ToInt64(r["FID"]))));
                }
                return labels;
            }
        }

        /// <summary>The text users see for the feature: its class name and FID.</summary>
        public string GetStringForUser()
        {
            return (FeatureClass == null ? string.Empty : FeatureClass.Name + " ") + FID;
        }
    }
}
