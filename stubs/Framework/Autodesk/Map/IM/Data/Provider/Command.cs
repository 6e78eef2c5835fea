// Stand-in for the framework's SQL command: runs one statement on a connection's database.
using System;
using System.Data;

namespace Autodesk.Map.IM.Data.Provider
{
    public class Command : IDisposable
    {
        private readonly IDbCommand command;

        public Command(string sql, Connection connection)
        {
            command = connection.CreateCommand();
            command.CommandText = sql;
        }

        public int ExecuteNonQuery() => command.ExecuteNonQuery();

        public DataReader ExecuteReader() => new DataReader(command.ExecuteReader());

        public void Dispose() => command.Dispose();
    }
}
