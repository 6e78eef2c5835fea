// Stand-in for the framework's data-layer connection: an ADO.NET connection to the database its identifier names (SQLite through Mono.Data.Sqlite; an Oracle schema stands as an SQLite file; the map's provider writes to the file through it while it is open), and the map feature source that shows it.
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using SQLiteIdentifier = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite;
using OracleIdentifier = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle;

namespace Autodesk.Map.IM.Data.Provider
{
    public class Connection : IDbConnection
    {
        private IDbConnection dbConnection;

        static Connection()
        {
            SqliteFunction.RegisterFunction(typeof(SdoUnionFunction));
        }

        public Connection(ConnectionIdentifier identifier)
        {
            Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
        }

        public ConnectionIdentifier Identifier { get; }

        /// <summary>The resource id of the feature source the map reads this database through.</summary>
        public string FeatureSource { get; set; }

        /// <summary>The database file: the SQLite file, or the file an Oracle schema stands as.</summary>
        public string Database
        {
            get { return (Identifier as SQLiteIdentifier)?.FileName ?? (Identifier as OracleIdentifier)?.LocalFileName; }
        }

        public bool IsOpen
        {
            get { return dbConnection != null && dbConnection.State == ConnectionState.Open; }
        }

        /// <summary>Opens the database; an SQLite file (or an Oracle schema's file and folder) that does not exist yet is created.</summary>
        public virtual void Open()
        {
            if (IsOpen) return;
            if (Database == null)
                throw new NotSupportedException(Identifier.DatabaseType + " databases cannot be opened here; only SQLite files and Oracle schemas standing as SQLite files can.");
            if (Identifier is OracleIdentifier)
                Directory.CreateDirectory(Path.GetDirectoryName(Database));
            dbConnection = new SqliteConnection("Data Source=" + Database);
            dbConnection.Open();
            // The map's provider writes to the file through this connection while it is open.
            lock (OSGeo.FDO.ClientServices.SqliteStore.Sessions)
                OSGeo.FDO.ClientServices.SqliteStore.Sessions[Path.GetFullPath(Database)] = (SqliteConnection)dbConnection;
        }

        public virtual void Close()
        {
            if (dbConnection == null) return;
            lock (OSGeo.FDO.ClientServices.SqliteStore.Sessions)
                if (OSGeo.FDO.ClientServices.SqliteStore.Sessions.TryGetValue(Path.GetFullPath(Database), out SqliteConnection session) && session == dbConnection)
                    OSGeo.FDO.ClientServices.SqliteStore.Sessions.Remove(Path.GetFullPath(Database));
            dbConnection.Dispose();
            dbConnection = null;
        }

        /// <summary>Starts a transaction on the open database.</summary>
        public Transaction BeginTransaction()
        {
            if (!IsOpen) throw new InvalidOperationException("The connection is not open.");
            return new Transaction(dbConnection.BeginTransaction());
        }

        /// <summary>Raised before a command that changes data runs on the connection.</summary>
        public event EventHandler<Events.CommandExecuteEventArgs> ExecutingNonQuery;

        public IDbCommand CreateCommand()
        {
            if (!IsOpen) throw new InvalidOperationException("The connection is not open.");
            return new SqlDialectCommand(dbConnection.CreateCommand());
        }

        string IDbConnection.ConnectionString
        {
            get { return dbConnection == null ? null : dbConnection.ConnectionString; }
            set { throw new NotSupportedException("The connection string follows from the connection identifier."); }
        }

        int IDbConnection.ConnectionTimeout
        {
            get { return dbConnection == null ? 0 : dbConnection.ConnectionTimeout; }
        }

        string IDbConnection.Database
        {
            get { return dbConnection == null ? null : dbConnection.Database; }
        }

        ConnectionState IDbConnection.State
        {
            get { return dbConnection == null ? ConnectionState.Closed : dbConnection.State; }
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            return dbConnection.BeginTransaction();
        }

        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            return dbConnection.BeginTransaction(il);
        }

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            dbConnection.ChangeDatabase(databaseName);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
