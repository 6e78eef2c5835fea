// Stand-in for the data stores of a database provider with a server of its own (PostgreSQL, MySQL): hands on to the server that Service names (host, or host:port) as Username with Password; its databases are the data stores; in the one of DataStore, each table with a geometry column is a class of its schema, described, read and written as the SQLite provider's tables.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.ClientServices
{
    internal abstract class ServerStore
    {
        private static readonly KeyValuePair<string, object>[] none = new KeyValuePair<string, object>[0];
        private readonly Func<string, string> property;
        private readonly List<FeatureSchema> described = new List<FeatureSchema>();

        protected ServerStore(Func<string, string> property)
        {
            this.property = property;
        }

        /// <summary>The store of the provider ("OSGeo.PostgreSQL.4.2", "OSGeo.MySQL.4.2") on the connection's properties; null for another provider.</summary>
        public static ServerStore Of(string providerName, Func<string, string> property)
        {
            string kind = providerName?.Split('.').ElementAtOrDefault(1);
            return kind == "PostgreSQL" ? new PostgreSqlStore(property) : kind == "MySQL" ? (ServerStore)new MySqlStore(property) : null;
        }

        /// <summary>A connection, not yet open, to the host (at the port, the server's own when null) as the user, to the database (none when empty).</summary>
        protected abstract DbConnection Connection(string host, int? port, string user, string password, string database);

        /// <summary>The query of the names of the server's databases that the user may connect to.</summary>
        protected abstract string DatabasesQuery { get; }

        /// <summary>The condition that the column c of information_schema.columns holds geometries.</summary>
        protected abstract string GeometryColumn { get; }

        /// <summary>The spatial reference id of the geometry column c, as the server's catalogue gives it.</summary>
        protected abstract string GeometrySrid { get; }

        /// <summary>The condition that the table of the column c is one of the connected database.</summary>
        protected abstract string InDatabase { get; }

        /// <summary>The identifier quoted for the server's SQL.</summary>
        public abstract string Quote(string identifier);

        /// <summary>Opens and closes a connection: the server's refusal is the provider's error.</summary>
        public void Login() => Run(connection => 0);

        /// <summary>The databases of the server.</summary>
        public string[] DataStores() => Run(connection => SqliteStore.Rows(Command(connection, DatabasesQuery, none)).Select(row => Convert.ToString(row.Values.First())).ToArray());

        /// <summary>The schemas applied and those of the database: a schema per schema of its tables with a geometry column, each table a class.</summary>
        public FeatureSchemaCollection Describe(FeatureSchemaCollection applied)
        {
            var schemas = new FeatureSchemaCollection();
            foreach (FeatureSchema schema in applied)
                schemas.Add(schema);
            described.Clear();
            Run(connection =>
            {
                string tables = "SELECT DISTINCT c.table_schema, c.table_name FROM information_schema.columns c WHERE " + GeometryColumn + " AND " + InDatabase + " ORDER BY 1, 2";
                foreach (Dictionary<string, object> table in SqliteStore.Rows(Command(connection, tables, none)))
                {
                    string schemaName = Convert.ToString(table["table_schema"]), tableName = Convert.ToString(table["table_name"]);
                    FeatureSchema schema = described.Find(s => s.Name == schemaName);
                    if (schema == null)
                        described.Add(schema = new FeatureSchema(schemaName, null));
                    var values = new Dictionary<string, object> { { "schema", schemaName }, { "table", tableName } };
                    schema.Classes.Add(SqliteStore.DescribeTable(tableName, Command(connection, "SELECT c.column_name, CASE WHEN " + GeometryColumn + " THEN 'GEOMETRY' ELSE c.data_type END,"
                        + " (SELECT COUNT(*) FROM information_schema.table_constraints t JOIN information_schema.key_column_usage k ON k.constraint_schema = t.constraint_schema"
                        + " AND k.constraint_name = t.constraint_name AND k.table_name = t.table_name WHERE t.constraint_type = 'PRIMARY KEY' AND t.table_schema = c.table_schema"
                        + " AND t.table_name = c.table_name AND k.column_name = c.column_name), CASE WHEN c.is_nullable = 'NO' THEN 1 ELSE 0 END,"
                        + " CASE WHEN " + GeometryColumn + " THEN COALESCE(" + GeometrySrid + ", 0) END"
                        + " FROM information_schema.columns c WHERE c.table_schema = @schema AND c.table_name = @table ORDER BY c.ordinal_position", values)));
                }
                return 0;
            });
            described.ForEach(schemas.Add);
            return schemas;
        }

        /// <summary>The rows of the class's table (its geometry as text) as the SQLite provider's; null for a class of no schema of the database.</summary>
        public List<Dictionary<string, object>> Rows(ClassDefinition definition)
        {
            if (!described.Contains(definition.FeatureSchema))
                return null;
            string columns = string.Join(", ", definition.Properties.Select(p => p is GeometricPropertyDefinition ? "ST_AsText(" + Quote(p.Name) + ") AS " + Quote(p.Name) : Quote(p.Name)));
            return Run(connection => SqliteStore.Rows(Command(connection, "SELECT " + columns + " FROM " + Table(definition), none)));
        }

        /// <summary>The table of the class, with its schema.</summary>
        public string Table(ClassDefinition definition) => Quote(definition.FeatureSchema.Name) + "." + Quote(definition.Name);

        /// <summary>The SQL of the parameter's value written to the property: a geometry's text read in its column's spatial reference.</summary>
        public string Value(string parameter, PropertyDefinition property, IDictionary<string, object> values)
        {
            var geometry = property as GeometricPropertyDefinition;
            if (geometry == null)
                return "@" + parameter;
            values[parameter + "srid"] = int.Parse(geometry.SpatialContextAssociation ?? "0");
            return "ST_GeomFromText(@" + parameter + ", @" + parameter + "srid)";
        }

        /// <summary>Runs the statement with the values of its parameters (@name); the number of rows it changed.</summary>
        public int Write(string statement, IDictionary<string, object> values) => Run(connection => Command(connection, statement, values).ExecuteNonQuery());

        private static DbCommand Command(DbConnection connection, string statement, IEnumerable<KeyValuePair<string, object>> values)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = statement;
            foreach (KeyValuePair<string, object> value in values)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@" + value.Key;
                parameter.Value = value.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>The work done on an open connection to the server, in the database of DataStore; the server's refusal or failure is the provider's error.</summary>
        private T Run<T>(Func<DbConnection, T> work)
        {
            string service = property("Service") ?? string.Empty;
            int colon = service.LastIndexOf(':'), port = 0;
            bool hasPort = colon > 0 && int.TryParse(service.Substring(colon + 1), out port);
            try
            {
                using (DbConnection connection = Connection(hasPort ? service.Substring(0, colon) : service, hasPort ? port : (int?)null,
                    property("Username") ?? string.Empty, property("Password") ?? string.Empty, property("DataStore") ?? string.Empty))
                {
                    connection.Open();
                    return work(connection);
                }
            }
            catch (Exception ex) when (!(ex is Common.Exception))
            {
                throw new Common.Exception(ex.InnerException == null ? ex.Message : ex.Message + ": " + ex.InnerException.Message);
            }
        }
    }
}
