// Stand-in for the framework's schema information of a connection: its tables and views and their columns, read when first used.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Tools.Delegates;

namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public class SchemaInfo : ISchemaInfo
    {
        private readonly TBConnection connection;

        internal SchemaInfo(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The column of the table, read from the database when first asked for; null when the table has no such column.</summary>
        public Lazy<IAttribute> GetLazyAttribute(string tableName, string attributeName)
        {
            return new Lazy<IAttribute>(() => new DBTable(connection, tableName).Attributes[attributeName]);
        }
    
        /// <summary>The table or view of the name as the database holds it (any case); a view reads the tables named after its FROM and JOINs.</summary>
        public bool TryGetTable(string name, out ITable table)
        {
            table = Tables("AND name = @name COLLATE NOCASE", name).FirstOrDefault();
            return table != null;
        }

        private List<ITable> Tables(string condition, string name)
        {
            var tables = new List<ITable>();
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT name, type, sql FROM sqlite_master WHERE type IN ('table', 'view') " + condition;
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@name";
                parameter.Value = name;
                command.Parameters.Add(parameter);
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        tables.Add(new SchemaTable(this, reader.GetString(0), reader.GetString(1) == "view", reader.IsDBNull(2) ? string.Empty : reader.GetString(2)));
                }
            }
            return tables;
        }

        private class SchemaTable : ITable
        {
            private readonly SchemaInfo schemaInfo;
            private readonly string sql;

            public SchemaTable(SchemaInfo schemaInfo, string name, bool isView, string sql)
            {
                this.schemaInfo = schemaInfo;
                Name = name;
                IsView = isView;
                this.sql = sql;
            }

            public string Name { get; }

            public bool IsView { get; }

            /// <summary>SQLite has no synonyms.</summary>
            public bool IsSynonym => false;

            public ITable SynonymTarget => null;

            public ICollection<ITable> ViewTargets
            {
                get
                {
                    var targets = new List<ITable>();
                    if (!IsView) return targets;
                    foreach (Match match in Regex.Matches(sql, @"\b(?:FROM|JOIN)\s+([A-Za-z_][A-Za-z0-9_]*)", RegexOptions.IgnoreCase))
                    {
                        ITable target;
                        if (schemaInfo.TryGetTable(match.Groups[1].Value, out target) && targets.All(t => t.Name != target.Name))
                            targets.Add(target);
                    }
                    return targets;
                }
            }

            public ICollection<ITable> DependentViewsAndSynonyms =>
                schemaInfo.Tables("AND type = 'view' AND name <> @name COLLATE NOCASE", Name)
                    .Where(view => view.ViewTargets.Any(t => string.Equals(t.Name, Name, System.StringComparison.OrdinalIgnoreCase))).ToList();
        }
    }
}
