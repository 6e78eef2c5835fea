// Stand-in for the framework's utility feature class factory: the pairs of a geometry class with its attribute classes, as the TB_UTILITY_FEATURE_CLASS meta table (GEOM_F_CLASS_ID, ATTR_F_CLASS_ID) lists them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Utilities
{
    public static class UtilityFeatureClassFactory
    {
        internal const string UtilityTable = "TB_UTILITY_FEATURE_CLASS";

        /// <summary>The utility classes of the geometry class, one per attribute class; none when the database lists none.</summary>
        public static UtilityFeatureClass[] GetInstances(FeatureClass geometryFeatureClass)
        {
            TBConnection connection = geometryFeatureClass.Connection;
            if (!new DBTable(connection, UtilityTable).Exists())
                return new UtilityFeatureClass[0];
            List<Dictionary<string, object>> rows = connection.QueryRows("SELECT ATTR_F_CLASS_ID FROM " + UtilityTable + " WHERE GEOM_F_CLASS_ID = @P1 ORDER BY ATTR_F_CLASS_ID", geometryFeatureClass.ID);
            return rows.Select(r => connection.FeatureClasses[System.Convert.ToInt64(r["ATTR_F_CLASS_ID"], CultureInfo.InvariantCulture)])
                .Where(c => c != null).Select(c => new UtilityFeatureClass(geometryFeatureClass, c)).ToArray();
        }
    }
}
