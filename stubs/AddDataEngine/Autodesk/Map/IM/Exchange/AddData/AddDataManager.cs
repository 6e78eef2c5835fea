// Stand-in for the add-data engine's exchange: the features of each mapped source class (those its filter lets through) written into the target class with their mapped property values; a feature that fails is logged and skipped.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Exchange.AddData.Utils;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Schema;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class AddDataManager
    {
        public AddDataManager(IEnumerable<IAddDataSource> sources, IAddDataTarget target)
        {
            DataSources = sources.ToList();
            DataTarget = target;
        }

        public IList<IAddDataSource> DataSources { get; }

        public IAddDataTarget DataTarget { get; }

        /// <summary>Whether the target's topologies are checked after writing.</summary>
        public bool ValidateExchange { get; set; }

        public DefaultDataExchangeLogger Logger { get; set; } = new DefaultDataExchangeLogger();

        public bool IsCancelled { get; private set; }

        /// <summary>Stops the exchange before its next feature.</summary>
        public void Cancel()
        {
            IsCancelled = true;
        }

        public bool IsSchemaMappingSet(IAddDataSource source)
        {
            return source.SchemaMapping != null && source.SchemaMapping.MappingClasses.Count > 0;
        }

        public void Exchange()
        {
            foreach (IAddDataSource source in DataSources.Where(IsSchemaMappingSet))
            {
                foreach (MappingClass mappingClass in source.SchemaMapping.MappingClasses)
                {
                    if (IsCancelled)
                        return;
                    Exchange(source, mappingClass);
                }
            }
            if (ValidateExchange && DataTarget is TopobaseTargetBase target)
                target.ValidateTopology();
        }

        private void Exchange(IAddDataSource source, MappingClass mappingClass)
        {
            using (var select = (ISelect)source.CreateOpenSourceConnection().CreateCommand(CommandType.CommandType_Select))
            {
                select.SetFeatureClassName(mappingClass.SourceClassName);
                select.Filter = mappingClass.Filter;
                using (IFeatureReader reader = select.Execute())
                {
                    ClassDefinition definition = reader.GetClassDefinition();
                    while (!IsCancelled && reader.ReadNext())
                    {
                        var feature = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        foreach (PropertyDefinition property in definition.Properties)
                            feature[property.Name] = reader.IsNull(property.Name) ? null
                                : FdoDataSource.Read(reader, property.Name, (property as DataPropertyDefinition)?.DataType ?? DataType.DataType_String);
                        try
                        {
                            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                            foreach (MappingProperty mappingProperty in mappingClass.MappingProperties)
                            {
                                object value;
                                values[mappingProperty.TargetPropertyName] = mappingProperty.Expression != null
                                    ? ExpressionEvaluator.Evaluate(mappingProperty.Expression, feature)
                                    : feature.TryGetValue(mappingProperty.SourcePropertyName, out value) ? value : null;
                            }
                            DataTarget.InsertFeature(mappingClass.TargetClassName, values);
                        }
                        catch (System.Exception error)
                        {
                            Logger.LogError(mappingClass.SourceClassName + " -> " + mappingClass.TargetClassName + ": " + error.Message);
                        }
                    }
                }
            }
        }
    }
}
