// Stand-in for the PostgreSQL provider's data stores: the PostgreSQL server through Npgsql, PostGIS geometry columns.
using System;
using System.Data.Common;
using Npgsql;

namespace OSGeo.FDO.ClientServices
{
    internal class PostgreSqlStore : ServerStore
    {
        public PostgreSqlStore(Func<string, string> property) : base(property)
        {
        }

        /// <summary>Without a database, the server's own database "postgres".</summary>
        protected override DbConnection Connection(string host, int? port, string user, string password, string database) => new NpgsqlConnection(new NpgsqlConnectionStringBuilder
        {
            Host = host, Port = port ?? NpgsqlConnection.DefaultPort, Username = user, Password = password, Database = database.Length == 0 ? "postgres" : database
        }.ConnectionString);

        protected override string DatabasesQuery => "SELECT datname FROM pg_database WHERE datallowconn AND NOT datistemplate AND has_database_privilege(datname, 'CONNECT') ORDER BY datname";

        protected override string GeometryColumn => "c.udt_name = 'geometry'";

        protected override string GeometrySrid => "(SELECT g.srid FROM geometry_columns g WHERE g.f_table_schema = c.table_schema AND g.f_table_name = c.table_name AND g.f_geometry_column = c.column_name)";

        protected override string InDatabase => "c.table_schema NOT IN ('pg_catalog', 'information_schema')";

        public override string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";
    }
}
