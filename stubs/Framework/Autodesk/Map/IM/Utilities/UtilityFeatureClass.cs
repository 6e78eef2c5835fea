// Stand-in for the framework's utility feature class: a geometry class paired with an attribute class whose rows describe its features.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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

        /// <summary>Each attribute feature of a utility class with the geometry feature whose FID_ATTR refers to it.</summary>
        public static IList<UtilityFeature> CreateUtilityFeaturesFromMixedAttrFeatures(FeatureList attrFeatures)
        {
            var utilityFeatures = new List<UtilityFeature>();
            foreach (Feature attrFeature in attrFeatures)
            {
                UtilityFeatureClass utilityClass = UtilityFeatureClassFactory.GetInstance(attrFeature.FeatureClass);
                if (utilityClass == null)
                    continue;
                FeatureClass geomClass = utilityClass.GeomFeatureClass;
                Feature geomFeature = geomClass.Connection.QueryRows("SELECT FID FROM " + geomClass.Name + " WHERE FID_ATTR = @P1", attrFeature.FID)
                    .Select(r => geomClass.GetFeature(Convert.ToInt64(r["FID"], CultureInfo.InvariantCulture))).FirstOrDefault();
                utilityFeatures.Add(new UtilityFeature(utilityClass, geomFeature, attrFeature));
            }
            return utilityFeatures;
        }

        /// <summary>Each geometry feature of a utility class with the attribute feature its FID_ATTR refers to.</summary>
        public static IList<UtilityFeature> CreateUtilityFeaturesFromMixedGeomFeatures(FeatureList geomFeatures)
        {
            var utilityFeatures = new List<UtilityFeature>();
            foreach (Feature geomFeature in geomFeatures)
            {
                foreach (UtilityFeatureClass utilityClass in UtilityFeatureClassFactory.GetInstances(geomFeature.FeatureClass))
                {
                    object attrFid = geomFeature.FeatureClass.Connection.QueryRows("SELECT FID_ATTR FROM " + geomFeature.FeatureClass.Name + " WHERE FID = @P1", geomFeature.FID)
                        .Select(r => r["FID_ATTR"]).FirstOrDefault();
                    Feature attrFeature = attrFid == null || attrFid == DBNull.Value ? null
                        : utilityClass.AttrFeatureClass.GetFeature(Convert.ToInt64(attrFid, CultureInfo.InvariantCulture));
                    utilityFeatures.Add(new UtilityFeature(utilityClass, geomFeature, attrFeature));
                }
            }
            return utilityFeatures;
        }
    }
}
