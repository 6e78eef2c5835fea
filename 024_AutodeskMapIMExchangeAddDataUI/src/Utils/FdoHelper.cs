/*
 * Static helpers that inspect an FDO connection's capabilities and an add-data source's schema and
 * provider. Capability checks compare command codes as integers and function names
 * case-insensitively. Schema lookup goes from the source's schema mapping through the connection's
 * schema list to one class definition. Provider checks require both a datastore type and a
 * provider-name prefix. SupportsSpatialOperation reads the leading keyword of a geometry filter
 * text and looks it up among the provider's supported spatial operations.
 */
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Filter;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    public static class FdoHelper
    {
        /// <summary>
        /// The capability list holds integer codes, so the enum is cast to int for comparison.
        /// </summary>
        internal static bool SupportsCommand(CommandType cmdType, IConnection fdoConn)
        {
            return fdoConn.CommandCapabilities.Commands.Any(x => x == (int)cmdType);
        }

        /// <summary>
        /// The match is case-insensitive, so asking for "count" finds a function named "COUNT".
        /// </summary>
        internal static bool SupportsFunction(string funcName, IConnection fdoConn)
        {
            foreach (FunctionDefinition func in fdoConn.ExpressionCapabilities.Functions)
            {
                if (string.Compare(func.Name, funcName, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first non-nullable identity property in collection order. It returns an
        /// empty string when the class is not found or every identity property is nullable, and
        /// that empty name makes the counter factory fall back to brute force.
        /// </summary>
        internal static string GetNotNullIdentityName(IAddDataSource addDataSource, MappingClass mappingClass)
        {
            ClassDefinition cls = GetClassDefinition(addDataSource, mappingClass);
            if (cls == null)
            {
                return string.Empty;
            }

            foreach (DataPropertyDefinition dataProp in cls.IdentityProperties)
            {
                if (!dataProp.Nullable)
                {
                    return dataProp.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when the schema list is null, empty, or lacks the mapped source schema
        /// name; the class itself is then looked up by its source class name.
        /// </summary>
        public static ClassDefinition GetClassDefinition(IAddDataSource addDataSource, MappingClass mappingClass)
        {
            MappingSchema mappingSchema = addDataSource.SchemaMapping;

            FeatureSchemaCollection schemaList = addDataSource.ConnectionInfo.SchemaList;

            // The null check comes first so Count and Contains are never called on a null list.
            if (schemaList == null || schemaList.Count == 0 || !schemaList.Contains(mappingSchema.SourceSchemaName))
            {
                return null;
            }

            FeatureSchema sourceSchema = schemaList[mappingSchema.SourceSchemaName];
            ClassDefinition classDef = sourceSchema.Classes[mappingClass.SourceClassName];

            return classDef;
        }

        internal static bool IsSQLiteProvider(IAddDataSource addDataSource)
        {
            FdoConnectionInfo connInfo = addDataSource.ConnectionInfo;
            // The provider name is upper-cased, so the prefix test ignores case, and a
            // SQLite-named provider with a non-file datastore type still returns false.
            return connInfo.Connection.ConnectionInfo.ProviderDatastoreType == ProviderDatastoreType.ProviderDatastoreType_File
                && connInfo.ProviderName.ToUpper().StartsWith("OSGEO.SQLITE");
        }

        internal static bool IsSqlServerProvider(IAddDataSource addDataSource)
        {
            FdoConnectionInfo connInfo = addDataSource.ConnectionInfo;
            return connInfo.Connection.ConnectionInfo.ProviderDatastoreType == ProviderDatastoreType.ProviderDatastoreType_RDBMS
                && connInfo.ProviderName.ToUpper().StartsWith("OSGEO.SQLSERVERSPATIAL");
        }

        internal static bool IsNotSQLiteOrSqlServerProvider(IAddDataSource addDataSource)
        {
            return !IsSQLiteProvider(addDataSource) && !IsSqlServerProvider(addDataSource);
        }


        /// <summary>
        /// Expects text that starts with an operation keyword followed by a space; for example,
        /// "Within POLYGON(...)" gives the keyword "Within". Text that is empty, has no space, or
        /// starts with a space returns false.
        /// </summary>
        internal static bool SupportsSpatialOperation(IFilterCapabilities capabilities, string geomText)
        {
            if (string.IsNullOrEmpty(geomText))
            {
                return false;
            }

            // IndexOf returns -1 for no space and 0 for a leading space, and both are rejected by
            // the check below.
            int wktGeomTypeIndex = geomText.IndexOf(" ");
            if (wktGeomTypeIndex <= 0)
            {
                return false;
            }

            string spatialOperation = geomText.Substring(0, wktGeomTypeIndex);

            int spatialOperationValue = -1;

            // The keyword is compared case-insensitively against a fixed list; any other word
            // leaves the value at -1 and returns false.
            if (string.Compare(spatialOperation, "Contains", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Contains; //0
            }
            else if (string.Compare(spatialOperation, "Crosses", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Crosses; //1;
            }
            else if (string.Compare(spatialOperation, "Disjoint", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Disjoint;//2;
            }
            else if (string.Compare(spatialOperation, "Equals", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Equals;//3;
            }
            else if (string.Compare(spatialOperation, "Intersects", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Intersects;//4;
            }
            else if (string.Compare(spatialOperation, "Overlaps", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Overlaps;//5;
            }
            else if (string.Compare(spatialOperation, "Touches", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Touches;//6;
            }
            else if (string.Compare(spatialOperation, "Within", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Within;//7;
            }
            else if (string.Compare(spatialOperation, "CoveredBy", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_CoveredBy;//8;
            }
            else if (string.Compare(spatialOperation, "Inside", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_Inside;//9;
            }
            else if (string.Compare(spatialOperation, "EnvelopeIntersects", true) == 0)
            {
                spatialOperationValue = (int)SpatialOperations.SpatialOperations_EnvelopeIntersects;//10;
            }

            if (spatialOperationValue < 0)
            {
                return false;
            }

            // Spatial operations are compared as integers, in the same way as command codes in
            // SupportsCommand.
            return capabilities.SpatialOperations.Any(x => (int)x == spatialOperationValue);
        }
    }
}
