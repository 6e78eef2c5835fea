// Stand-in for the framework's database table: whether it exists in the connection's database, its columns and the operations allowed on it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Data
{
    public class DBTable : Table
    {
        private readonly Connection connection;

        public DBTable(Connection connection, string name)
        {
            this.connection = connection;
            Name = name;
        }

        public string Name { get; }

        /// <summary>True when the database holds a table or view of this name.</summary>
        public bool Exists()
        {
            using (IDbCommand command = Command("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = @name COLLATE NOCASE"))
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// A table the database does not hold allows nothing; on one it holds, reading is allowed, and
        /// writing when the database file is not read-only (SQLite keeps no per-user grants).
        /// </summary>
        public override bool IsDatabaseOperationAllowed(PrivilegeType[] privileges, out string operation)
        {
            bool exists = Exists();
            bool writable = exists && !new FileInfo(connection.Database).IsReadOnly;
            PrivilegeType[] missing = privileges.Where(p => p == PrivilegeType.PRIVILEGES_READ ? !exists : !writable).ToArray();
            operation = missing.Length == 0 ? null : OperationName(missing[0]);
            return missing.Length == 0;
        }

        /// <summary>The operation a privilege grants, as the database names it (READ, INSERT, UPDATE, DELETE).</summary>
        private static string OperationName(PrivilegeType privilege)
        {
            switch (privilege)
            {
                case PrivilegeType.PRIVILEGES_READ: return "READ";
                case PrivilegeType.PRIVILEGES_INSERT: return "INSERT";
                case PrivilegeType.PRIVILEGES_UPDATE: return "UPDATE";
                default: return "DELETE";
            }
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
