// Stand-in for the framework's data-layer connection: an ADO.NET connection to the database its identifier names (SQLite through Mono.Data.Sqlite), and the map feature source that shows it.
using System;
using System.Data;
using Mono.Data.Sqlite;
using SQLiteIdentifier = Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite;

namespace Autodesk.Map.IM.Data.Provider
{
    public class Connection : IDbConnection
    {
        private IDbConnection dbConnection;

        public Connection(ConnectionIdentifier identifier)
        {
            Identifier = identifier ?? throw new ArgumentNullException(nameof(identifier));
        }

        public ConnectionIdentifier Identifier { get; }

        /// <summary>The resource id of the feature source the map reads this database through.</summary>
        public string FeatureSource { get; set; }

        public bool IsOpen
        {
            get { return dbConnection != null && dbConnection.State == ConnectionState.Open; }
        }

        /// <summary>Opens the database; an SQLite file that does not exist yet is created.</summary>
        public virtual void Open()
        {
            if (IsOpen) return;
            var sqlite = Identifier as SQLiteIdentifier;
            if (sqlite == null)
                throw new NotSupportedException(Identifier.DatabaseType + " databases cannot be opened here; only SQLite files can.");
            dbConnection = new SqliteConnection("Data Source=" + sqlite.FileName);
            dbConnection.Open();
        }

        public virtual void Close()
        {
            if (dbConnection == null) return;
            dbConnection.Dispose();
            dbConnection = null;
        }

        /// <summary>Starts a transaction on the open database.</summary>
        public Transaction BeginTransaction()
        {
            if (!IsOpen) throw new InvalidOperationException("The connection is not open.");
            return new Transaction(dbConnection.BeginTransaction());
        }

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
