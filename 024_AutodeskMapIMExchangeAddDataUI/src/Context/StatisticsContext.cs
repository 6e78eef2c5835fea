using System.Collections.Generic;
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Exchange.AddData.Context;
using Autodesk.Map.IM.Exchange.AddData.UI.Utils;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Connections;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// The preview of an extract: for each mapping class of the sources, the number of source features that its filter
    /// (and the extract's geometry filter, where the source can apply it) lets through, named by the target class's
    /// caption in the industry model.
    /// </summary>
    public class StatisticsContext : ContextBase
    {
        private readonly IList<IAddDataSource> _sources;
        private readonly TBConnection _connection;
        private readonly string _geomFilterText;

        public StatisticsContext(IEnumerable<IAddDataSource> sources, TBConnection connection, string geomFilterText)
        {
            _sources = sources.ToList();
            _connection = connection;
            _geomFilterText = geomFilterText;
        }

        public FeatureClassesContext FeatureClasses { get; private set; }

        /// <summary>Counts the features of every mapping class.</summary>
        public void AssemblyStatistics()
        {
            var counts = new List<FeatureCountContext>();
            foreach (IAddDataSource source in _sources.Where(s => s.SchemaMapping != null))
            {
                IConnection connection = source.CreateOpenSourceConnection();
                bool aggregates = FdoHelper.SupportsCommand(CommandType.CommandType_SelectAggregates, connection);
                bool countFunction = FdoHelper.SupportsFunction("COUNT", connection);
                string geomFilter = FdoHelper.SupportsSpatialOperation(connection.FilterCapabilities, _geomFilterText) ? _geomFilterText : string.Empty;
                foreach (MappingClass mappingClass in source.SchemaMapping.MappingClasses)
                {
                    FdoFeatureCounter counter = FdoFeatureCounterFactory.Create(connection, FdoHelper.GetNotNullIdentityName(source, mappingClass),
                        FdoHelper.IsNotSQLiteOrSqlServerProvider(source), aggregates, countFunction, mappingClass, geomFilter);
                    FeatureClass targetClass = _connection == null ? null : _connection.FeatureClasses[mappingClass.TargetClassName];
                    counts.Add(new FeatureCountContext(targetClass == null ? mappingClass.TargetClassName : targetClass.Caption, counter.QueryCount()));
                }
            }
            FeatureClasses = new FeatureClassesContext(counts);
            NotifyChange("FeatureClasses");
        }
    }
}
