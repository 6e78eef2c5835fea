// Stand-in for the sync service's data provider: the feature data connection of one side of an exchange (its SQLite file).
using System;
using Mono.Data.Sqlite;
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.Platform.SyncService
{
    public abstract class SyncProvider
    {
        protected SyncProvider(IConnection connection)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public IConnection Connection { get; }

        /// <summary>The database file of the connection (its File property).</summary>
        public string FileName => Connection.ConnectionInfo.ConnectionProperties.GetProperty("File");

        internal SqliteConnection Open()
        {
            if (string.IsNullOrEmpty(FileName))
                throw new OSGeo.FDO.Common.Exception("The sync provider's connection names no database file.");
            var connection = new SqliteConnection("Data Source=" + FileName);
            connection.Open();
            return connection;
        }
    }
}
