// Stand-in for the SQLite provider's data store: the schema ("Default": a class per table or view, GEOMETRY columns as geometry), the rows of an SQLite file and the statements that change them.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using OSGeo.FDO.Schema;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stubs.Framework")]

namespace OSGeo.FDO.ClientServices
{
    internal static class SqliteStore
    {
        public static FeatureSchema Describe(string file)
        {
            var schema = new FeatureSchema("Default", null);
            using (var connection = Open(file))
            {
                var tables = new List<string>();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite_%' ORDER BY name";
                    using (IDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            tables.Add(reader.GetString(0));
                }
                foreach (string table in tables)
                    schema.Classes.Add(DescribeTable(connection, table));
            }
            return schema;
        }

        private static ClassDefinition DescribeTable(SqliteConnection connection, string table)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT name, type, pk, \"notnull\" FROM pragma_table_info(@table)";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@table";
                parameter.Value = table;
                command.Parameters.Add(parameter);
                return DescribeTable(table, command);
            }
        }

        /// <summary>
        /// The class of the table from its columns as the command reads them: name, type (GEOMETRY in a geometry's), place
        /// in the primary key (0 outside it), not null (0 or 1) and, where read, the spatial reference id of a geometry.
        /// </summary>
        internal static ClassDefinition DescribeTable(string table, IDbCommand command)
        {
            var properties = new List<PropertyDefinition>();
            var identity = new List<DataPropertyDefinition>();
            GeometricPropertyDefinition geometry = null;
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader.GetString(0);
                    string type = Convert.ToString(reader.GetValue(1)).ToUpperInvariant();
                    if (type.Contains("GEOMETRY"))
                    {
                        properties.Add(geometry = new GeometricPropertyDefinition(name, name));
                        if (reader.FieldCount > 4)
                            geometry.SpatialContextAssociation = Convert.ToString(reader.GetValue(4), System.Globalization.CultureInfo.InvariantCulture);
                        continue;
                    }
                    var data = new DataPropertyDefinition(name, name)
                    {
                        DataType = type.Contains("INT") ? DataType.DataType_Int64
                            : type.Contains("REAL") || type.Contains("DOUB") || type.Contains("FLOA") ? DataType.DataType_Double
                            : type.Contains("BLOB") ? DataType.DataType_BLOB : DataType.DataType_String,
                        Nullable = Convert.ToInt64(reader.GetValue(2)) == 0 && Convert.ToInt64(reader.GetValue(3)) == 0
                    };
                    properties.Add(data);
                    if (Convert.ToInt64(reader.GetValue(2)) > 0)
                        identity.Add(data);
                }
            }
            ClassDefinition definition = geometry == null ? (ClassDefinition)new Class(table, table) : new FeatureClass(table, table) { GeometryProperty = geometry };
            foreach (PropertyDefinition property in properties)
                definition.Properties.Add(property);
            foreach (DataPropertyDefinition property in identity)
                definition.IdentityProperties.Add(property);
            return definition;
        }

        /// <summary>The rows of the table, each a map of column name (any case) to value (null for NULL).</summary>
        public static List<Dictionary<string, object>> Rows(string file, string table)
        {
            using (var connection = Open(file))
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM \"" + table.Replace("\"", "\"\"") + "\"";
                return Rows(command);
            }
        }

        /// <summary>The rows the command reads, each a map of column name (any case) to value (null for NULL).</summary>
        internal static List<Dictionary<string, object>> Rows(IDbCommand command)
        {
            var rows = new List<Dictionary<string, object>>();
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>The spatial contexts of the file: (srid, coordinate system name, WKT) of each spatial_ref_sys row; none without that table.</summary>
        public static List<string[]> SpatialContexts(string file)
        {
            var contexts = new List<string[]>();
            using (var connection = Open(file))
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = 'spatial_ref_sys'";
                if (Convert.ToInt64(command.ExecuteScalar()) == 0)
                    return contexts;
                command.CommandText = "SELECT srid, srtext FROM spatial_ref_sys ORDER BY srid";
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string wkt = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                        var name = System.Text.RegularExpressions.Regex.Match(wkt, "^\\s*[A-Z_]+\\s*\\[\\s*\"([^\"]*)\"");
                        contexts.Add(new[] { Convert.ToString(reader.GetValue(0), System.Globalization.CultureInfo.InvariantCulture), name.Success ? name.Groups[1].Value : wkt, wkt });
                    }
                }
            }
            return contexts;
        }

        /// <summary>
        /// The connections the framework's data layer holds open, by full file name: a write joins the one on its file,
        /// as SQLite lets no other connection write while that one's transaction is open.
        /// </summary>
        internal static readonly Dictionary<string, SqliteConnection> Sessions = new Dictionary<string, SqliteConnection>();

        /// <summary>Runs the statement on the file with the values of its parameters (@name); the number of rows it changed.</summary>
        public static int Write(string file, string statement, IDictionary<string, object> values)
        {
            SqliteConnection session;
            lock (Sessions)
                Sessions.TryGetValue(Path.GetFullPath(file), out session);
            using (SqliteConnection own = session?.State == ConnectionState.Open ? null : new SqliteConnection("Data Source=" + file))
            using (IDbCommand command = (own ?? session).CreateCommand())
            {
                own?.Open();
                command.CommandText = statement;
                foreach (KeyValuePair<string, object> value in values)
                    command.Parameters.Add(new SqliteParameter("@" + value.Key, value.Value ?? DBNull.Value));
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The file opened to read; a file SQLite cannot read is a provider error.</summary>
        private static SqliteConnection Open(string file)
        {
            var connection = new SqliteConnection("Data Source=" + file + ";Read Only=True");
            try
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master";
                    command.ExecuteScalar();
                }
            }
            catch (SqliteException ex)
            {
                connection.Dispose();
                throw new Common.Exception("'" + file + "' is no SQLite file: " + ex.Message);
            }
            return connection;
        }
    }
}
