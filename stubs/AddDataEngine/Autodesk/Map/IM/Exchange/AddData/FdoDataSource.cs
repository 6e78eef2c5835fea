// Stand-in for the add-data engine's sources over a feature data connection: schema, values and coordinate systems read through the connection, the mapping kept with the source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.Context;
using Autodesk.Map.IM.Exchange.AddData.Framework;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.SpatialContext;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public abstract class FdoDataSource : IAddDataSource
    {
        private CSOverridingContextList coordinateSystemList;

        public string Description { get; set; }

        public FdoConnectionInfo ConnectionInfo { get; } = new FdoConnectionInfo();

        public MappingSchema SchemaMapping { get; set; }

        public bool IsSchemaMappingValid
        {
            get
            {
                if (SchemaMapping == null || SchemaMapping.MappingClasses.Count == 0)
                    return false;
                FeatureSchema schema = GetSchemaList()[SchemaMapping.SourceSchemaName];
                return schema != null && SchemaMapping.MappingClasses.All(c => schema.Classes[c.SourceClassName] != null);
            }
        }

        public bool IsMergeBackSource { get; set; }

        public virtual bool SupportsMergeBack => SupportsMergebackAttribute.DataSourceSupportsMergeback(GetType());

        public virtual bool IsDuplicatable => true;

        public virtual bool Is1ToManyFeatureMappingAllowed => true;

        public virtual bool IsManyTo1FeatureMappingAllowed => true;

        public string CoordinateSystemDescription
        {
            get
            {
                CSOverridingContext first = CoordinateSystemList.FirstOrDefault();
                return first == null ? string.Empty : first.OverridingCSCode ?? first.OriginalCSCode;
            }
        }

        /// <summary>A context per spatial context of the connection, read once.</summary>
        public CSOverridingContextList CoordinateSystemList
        {
            get
            {
                if (coordinateSystemList == null)
                {
                    coordinateSystemList = new CSOverridingContextList();
                    using (var command = (IGetSpatialContexts)CreateOpenSourceConnection().CreateCommand(CommandType.CommandType_GetSpatialContexts))
                    using (ISpatialContextReader reader = command.Execute())
                    {
                        while (reader.ReadNext())
                            coordinateSystemList.Add(new CSOverridingContext(reader.GetName(), reader.GetCoordinateSystem()));
                    }
                }
                return coordinateSystemList;
            }
        }

        /// <summary>Takes the overrides of the contexts of the same spatial context names.</summary>
        public void UpdateCoordinateSystemOverriding(CSOverridingContextList list)
        {
            foreach (CSOverridingContext own in CoordinateSystemList)
            {
                CSOverridingContext given = list.FirstOrDefault(c => c.SpatialContextName == own.SpatialContextName);
                if (given != null && !ReferenceEquals(given, own))
                    own.OverridingCSCode = given.OverridingCSCode;
            }
        }

        public IConnection CreateOpenSourceConnection() => ConnectionInfo.Connection;

        public FeatureSchemaCollection GetSchemaList() => ConnectionInfo.SchemaList;

        public bool LoadProfile(AddDataProfileSchema profileSchema, bool checkClasses)
        {
            MappingSchema mapping = profileSchema.MappingSchema;
            if (mapping == null)
                return false;
            if (checkClasses)
            {
                FeatureSchema schema = GetSchemaList()[mapping.SourceSchemaName];
                if (schema == null || mapping.MappingClasses.Any(c => schema.Classes[c.SourceClassName] == null))
                    return false;
            }
            SchemaMapping = mapping;
            return true;
        }

        public IEnumerable GetAttributeValues(string className, string propertyName, DataType dataType)
        {
            var values = new List<object>();
            using (var select = (ISelectAggregates)CreateOpenSourceConnection().CreateCommand(CommandType.CommandType_SelectAggregates))
            {
                select.SetFeatureClassName(className);
                select.Distinct = true;
                select.PropertyNames.Add(new Identifier(propertyName));
                using (IDataReader reader = select.Execute())
                {
                    while (reader.ReadNext())
                        if (!reader.IsNull(propertyName))
                            values.Add(Read(reader, propertyName, dataType));
                }
            }
            return values;
        }

        public object GetSampleAttributeValue(string className, string propertyName)
        {
            using (var select = (ISelect)CreateOpenSourceConnection().CreateCommand(CommandType.CommandType_Select))
            {
                select.SetFeatureClassName(className);
                using (IFeatureReader reader = select.Execute())
                {
                    DataType dataType = (reader.GetClassDefinition().Properties[propertyName] as DataPropertyDefinition)?.DataType ?? DataType.DataType_String;
                    while (reader.ReadNext())
                        if (!reader.IsNull(propertyName))
                            return Read(reader, propertyName, dataType);
                }
            }
            return null;
        }

        internal static object Read(IReader reader, string name, DataType dataType)
        {
            switch (dataType)
            {
                case DataType.DataType_Boolean: return reader.GetBoolean(name);
                case DataType.DataType_Byte:
                case DataType.DataType_Int16:
                case DataType.DataType_Int32:
                case DataType.DataType_Int64: return reader.GetInt64(name);
                case DataType.DataType_Decimal:
                case DataType.DataType_Double:
                case DataType.DataType_Single: return reader.GetDouble(name);
                case DataType.DataType_DateTime: return reader.GetDateTime(name);
                case DataType.DataType_BLOB: return reader.GetLOB(name);
                default: return reader.GetString(name);
            }
        }
    }
}
