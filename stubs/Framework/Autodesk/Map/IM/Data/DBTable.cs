// Stand-in for the framework's database table: whether it exists in the connection's database and its columns.
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data
{
    public class DBTable
    {
        private readonly Connection connection;

        public DBTable(Connection connection, string name)
        {
            this.connection = connection;
            Name = name;
        }

        public string Name { get; }

        /// <summary>True when the database holds a table or view of this name.</summary>
        /// <summary>
        /// Whether the connected user may run the operations on the table. An SQLite database has no
        /// users: whoever opens it may do everything, so the answer is yes while the table exists.
        /// </summary>
        public bool IsDatabaseOperationAllowed(PrivilegeType[] privileges, out string errorMessage)
        {
            errorMessage = null;
            if (!new DBTable(connection, Name).Exists())
            {
                errorMessage = "The table " + Name + " does not exist.";
                return false;
            }

            return true;
        }

        public bool Exists()
        {
            using (IDbCommand command = Command("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = @name COLLATE NOCASE"))
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
        }

        /// <summary>The columns as the database declares them: GEOMETRY, INTEGER and REAL types map to their data types, the rest are strings.</summary>
        public Attributes Attributes
        {
            get
            {
                var items = new List<Attribute>();
                var keys = new List<Attribute>();
                using (IDbCommand command = Command("SELECT name, type, pk FROM pragma_table_info(@name)"))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string type = Convert.ToString(reader.GetValue(1)).ToUpperInvariant();
                        var attribute = new Attribute(reader.GetString(0),
                            type.Contains("GEOMETRY") ? DataType.Geometry : type.Contains("INT") ? DataType.Long
                            : type.Contains("REAL") || type.Contains("DOUB") || type.Contains("FLOA") ? DataType.Double : DataType.String);
                        items.Add(attribute);
                        if (Convert.ToInt64(reader.GetValue(2)) > 0) keys.Add(attribute);
                    }
                }
                return new Attributes(items, keys.Count == 1 ? keys[0] : null);
            }
        }

        private IDbCommand Command(string sql)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@name";
            parameter.Value = Name;
            command.Parameters.Add(parameter);
            return command;
        }
    }
}
