// Stand-in for the MySQL provider's data stores: the MySQL or MariaDB server through MySqlConnector, its spatial columns.
using System;
using System.Data.Common;
using MySqlConnector;

namespace OSGeo.FDO.ClientServices
{
    internal class MySqlStore : ServerStore
    {
        public MySqlStore(Func<string, string> property) : base(property)
        {
        }

        protected override DbConnection Connection(string host, int? port, string user, string password, string database) => new MySqlConnection(new MySqlConnectionStringBuilder
        {
            Server = host, Port = (uint)(port ?? 3306), UserID = user, Password = password, Database = database
        }.ConnectionString);

        /// <summary>The databases but the server's own.</summary>
        protected override string DatabasesQuery => "SELECT schema_name FROM information_schema.schemata WHERE schema_name NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys') ORDER BY schema_name";

        protected override string GeometryColumn => "c.data_type IN ('geometry', 'point', 'linestring', 'polygon', 'multipoint', 'multilinestring', 'multipolygon', 'geometrycollection')";

        protected override string GeometrySrid => "(SELECT g.srid FROM information_schema.geometry_columns g WHERE g.g_table_schema = c.table_schema AND g.g_table_name = c.table_name AND g.g_geometry_column = c.column_name)";

        protected override string InDatabase => "c.table_schema = DATABASE()";

        public override string Quote(string identifier) => "`" + identifier.Replace("`", "``") + "`";
    }
}
