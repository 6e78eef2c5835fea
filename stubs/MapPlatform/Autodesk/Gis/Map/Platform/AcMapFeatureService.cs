// Stand-in for the map platform's feature service: the schemas of each feature source, held in memory.
using System;
using System.Collections.Generic;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapFeatureService
    {
        private readonly Dictionary<string, List<MgFeatureSchema>> schemas = new Dictionary<string, List<MgFeatureSchema>>();

        /// <summary>Adds the schema to the feature source, or replaces its schema of the same name.</summary>
        public void ApplySchema(MgResourceIdentifier featureSourceId, MgFeatureSchema schema)
        {
            lock (schemas)
            {
                List<MgFeatureSchema> list;
                if (!schemas.TryGetValue(featureSourceId.ToString(), out list))
                    schemas.Add(featureSourceId.ToString(), list = new List<MgFeatureSchema>());
                list.RemoveAll(s => s.Name == schema.Name);
                list.Add(schema);
            }
        }

        /// <summary>
        /// The feature source's schemas of the name (any when empty) that hold at least one of the classes
        /// (any when none are named).
        /// </summary>
        public MgFeatureSchemaCollection DescribeSchema(MgResourceIdentifier featureSourceId, string schemaName, MgStringCollection classNames)
        {
            var result = new MgFeatureSchemaCollection();
            lock (schemas)
            {
                List<MgFeatureSchema> list;
                if (!schemas.TryGetValue(featureSourceId.ToString(), out list))
                    throw new MgException("Feature source not found: " + featureSourceId);
                foreach (MgFeatureSchema schema in list)
                {
                    if (!string.IsNullOrEmpty(schemaName) && schema.Name != schemaName)
                        continue;
                    bool holds = classNames == null || classNames.Count == 0;
                    foreach (string className in classNames ?? new MgStringCollection())
                        holds |= schema.ClassNames.Contains(className);
                    if (holds)
                        result.Add(schema);
                }
            }
            return result;
        }
    }
}
