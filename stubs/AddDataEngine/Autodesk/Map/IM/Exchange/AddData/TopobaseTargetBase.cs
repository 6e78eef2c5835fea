// Stand-in for the add-data engine's target of an industry model database: features written into its tables by SQL, the extent of their geometries (WKT text), and the topology check of what was written.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.TopologyExplorer.Util;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Commands.SpatialContext;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Schema;
using Attribute = Autodesk.Map.IM.Data.Attribute;
using CommandType = OSGeo.FDO.Commands.CommandType;
using FeatureClass = Autodesk.Map.IM.Data.FeatureClass;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class TopobaseTargetBase : IAddDataTarget
    {
        private readonly Dictionary<string, List<long>> insertedWithoutGeometry = new Dictionary<string, List<long>>(StringComparer.OrdinalIgnoreCase);
        private IConnection storeConnection;
        private bool hasExtent;

        public delegate void AreaTopologyErrorHandler(AreaTopologyErrorEventArgs args);

        public delegate void LogicalTopologyErrorHandler(LogicalTopologyErrorEventArgs args);

        /// <summary>Raised per area topology that the written features break.</summary>
        public event AreaTopologyErrorHandler AreaTopologyErrors;

        /// <summary>Raised per logical topology that the written features break.</summary>
        public event LogicalTopologyErrorHandler LogicalTopologyErrors;

        public TopobaseTargetBase(TBConnection tbConnection)
        {
            TBConnection = tbConnection ?? throw new ArgumentNullException(nameof(tbConnection));
        }

        public TBConnection TBConnection { get; }

        /// <summary>The SQLite provider's connection to the database's file.</summary>
        protected IConnection StoreConnection
        {
            get
            {
                if (storeConnection == null)
                {
                    IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection("OSGeo.SQLite");
                    connection.ConnectionString = "File=" + TBConnection.Database;
                    connection.Open();
                    storeConnection = connection;
                }
                return storeConnection;
            }
        }

        public virtual IConnection Connection => StoreConnection;

        /// <summary>The schemas of the connection; the database's own schema as the original one.</summary>
        public DataModels DataModels
        {
            get
            {
                FeatureSchemaCollection original = Describe(StoreConnection);
                return new DataModels(Describe(Connection), original.Count == 0 ? null : original[0]);
            }
        }

        private static FeatureSchemaCollection Describe(IConnection connection)
        {
            using (var describe = (IDescribeSchema)connection.CreateCommand(CommandType.CommandType_DescribeSchema))
                return describe.Execute();
        }

        public virtual Domain GetAttributeValueDomain(string className, string propertyName)
        {
            return DomainOf(TBConnection, className, propertyName);
        }

        /// <summary>The domain table of the document's relation to a domain from the class's column, or null.</summary>
        internal static Domain DomainOf(TBConnection connection, string className, string propertyName)
        {
            Relation relation = connection.Relations.FirstOrDefault(r => r.Active && r.RelationToDomain
                && string.Equals(r.ChildTableName, className, StringComparison.OrdinalIgnoreCase)
                && string.Equals(r.ChildColumnName, propertyName, StringComparison.OrdinalIgnoreCase));
            return relation == null ? null : new Domain(connection, relation.ParentTableName);
        }

        /// <summary>The distinct MODEL_NAME values of the class's table; none when it has no such column.</summary>
        public virtual IList<string> GetModelNames(string className)
        {
            var names = new List<string>();
            string table = TableOf(className);
            if (!new DBTable(TBConnection, table).Attributes.Contains("MODEL_NAME"))
                return names;
            using (IDbCommand command = TBConnection.CreateCommand())
            {
                command.CommandText = "SELECT DISTINCT MODEL_NAME FROM " + table + " WHERE MODEL_NAME IS NOT NULL ORDER BY MODEL_NAME";
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        names.Add(Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture));
            }
            return names;
        }

        /// <summary>The database takes any source class into any of its classes: no restricting options.</summary>
        public int GetExchangeOptions(IAddDataSource source) => 0;

        /// <summary>The coordinate system of the database's first spatial context; empty when it has none.</summary>
        public string CoordinateSystemCode
        {
            get
            {
                using (var command = (IGetSpatialContexts)StoreConnection.CreateCommand(CommandType.CommandType_GetSpatialContexts))
                using (ISpatialContextReader reader = command.Execute())
                    return reader.ReadNext() ? reader.GetCoordinateSystem() : string.Empty;
            }
        }

        /// <summary>The table a class of the target is stored in.</summary>
        protected virtual string TableOf(string className) => className;

        /// <summary>Writes the values (by column) into the class's table; the class's properties name the columns.</summary>
        public virtual void InsertFeature(string className, IDictionary<string, object> values)
        {
            InsertRow(TableOf(className), values);
            InsertedFeatureCount++;
        }

        /// <summary>Inserts a row and keeps its FID and extent; the FID of the row is returned.</summary>
        protected long InsertRow(string table, IDictionary<string, object> values)
        {
            Attributes columns = new DBTable(TBConnection, table).Attributes;
            var names = values.Keys.Where(k => columns.Contains(k)).ToList();
            long fid;
            using (IDbCommand command = TBConnection.CreateCommand())
            {
                command.CommandText = names.Count == 0 ? "INSERT INTO " + table + " DEFAULT VALUES"
                    : "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", names.Select((n, i) => "@P" + (i + 1))) + ")";
                for (int i = 0; i < names.Count; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@P" + (i + 1);
                    parameter.Value = values[names[i]] ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
                command.CommandText = "SELECT last_insert_rowid()";
                command.Parameters.Clear();
                fid = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
            Attribute geometry = columns.Geometry;
            object wkt = geometry == null ? null : values.FirstOrDefault(v => string.Equals(v.Key, geometry.Name, StringComparison.OrdinalIgnoreCase)).Value;
            if (geometry != null && wkt == null)
                Add(insertedWithoutGeometry, table, fid);
            Extend(Convert.ToString(wkt, CultureInfo.InvariantCulture));
            return fid;
        }

        private static void Add(Dictionary<string, List<long>> byTable, string table, long fid)
        {
            List<long> fids;
            if (!byTable.TryGetValue(table, out fids))
                byTable.Add(table, fids = new List<long>());
            fids.Add(fid);
        }

        private void Extend(string wkt)
        {
            List<double> numbers = Regex.Matches(wkt ?? string.Empty, @"-?\d+(\.\d+)?([eE][-+]?\d+)?").Cast<Match>()
                .Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
            for (int i = 0; i + 1 < numbers.Count; i += 2)
            {
                var point = new BoundingCube(numbers[i], numbers[i + 1], numbers[i], numbers[i + 1]);
                if (hasExtent)
                    BoundingCube.UpdateBounds(point);
                else
                    BoundingCube = point;
                hasExtent = true;
            }
        }

        public long InsertedFeatureCount { get; protected set; }

        public BoundingCube BoundingCube { get; private set; } = new BoundingCube(0, 0, 0, 0);

        public void Cleanup()
        {
            insertedWithoutGeometry.Clear();
            InsertedFeatureCount = 0;
            BoundingCube = new BoundingCube(0, 0, 0, 0);
            hasExtent = false;
        }

        /// <summary>
        /// Checks the document's topologies built on the tables written: a feature written without geometry cannot
        /// take part in a topology, so each such feature is an error, reported per topology and table.
        /// </summary>
        public void ValidateTopology()
        {
            foreach (Topology topology in TBConnection.Topologies)
            {
                foreach (FeatureClass featureClass in topology.SupportFeatureClasses)
                {
                    List<long> fids;
                    if (!insertedWithoutGeometry.TryGetValue(featureClass.Name, out fids) || fids.Count == 0)
                        continue;
                    var data = new TopologyCheckerData(topology.Name, featureClass.Name, fids.ToList());
                    if (topology.Type == TopologyType.Logical)
                        LogicalTopologyErrors?.Invoke(new LogicalTopologyErrorEventArgs(data));
                    else
                        AreaTopologyErrors?.Invoke(new AreaTopologyErrorEventArgs(data));
                }
            }
        }

        public class AreaTopologyErrorEventArgs : EventArgs
        {
            public AreaTopologyErrorEventArgs(TopologyCheckerData data)
            {
                TopologyCheckerData = data;
            }

            public TopologyCheckerData TopologyCheckerData { get; }
        }

        public class LogicalTopologyErrorEventArgs : EventArgs
        {
            public LogicalTopologyErrorEventArgs(TopologyCheckerData data)
            {
                TopologyCheckerData = data;
            }

            public TopologyCheckerData TopologyCheckerData { get; }
        }
    }
}
