// Stand-in for the framework's statement execution: runs a command on SQLite, takes the Oracle forms that the framework's callers write ("DELETE <table>", "UPDATE <table> <alias> SET", SDO_GEOM.SDO_UNION), and reports database errors as IMException like the framework.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Data.Provider
{
    /// <summary>
    /// Wraps an ADO.NET command and rewrites its text on assignment into SQLite forms: "DELETE t"
    /// becomes "DELETE FROM t", "UPDATE t a SET" becomes "UPDATE t AS a SET", and "SDO_GEOM." is
    /// dropped before every "SDO_UNION(". Each execute method turns a DbException into an
    /// IMException that carries the same message.
    /// </summary>
    internal sealed class SqlDialectCommand : IDbCommand
    {
        private static readonly Regex DeleteWithoutFrom = new Regex(@"^\s*DELETE\s+(?!FROM\b)", RegexOptions.IgnoreCase);
        private static readonly Regex UpdateAlias = new Regex(@"^\s*UPDATE\s+(\w+)\s+(?!SET\b)(\w+)\s+SET\b", RegexOptions.IgnoreCase);
        private static readonly Regex SdoGeomPackage = new Regex(@"\bSDO_GEOM\.(?=SDO_UNION\s*\()", RegexOptions.IgnoreCase);

        private readonly IDbCommand command;

        internal SqlDialectCommand(IDbCommand command)
        {
            this.command = command;
        }

        public string CommandText
        {
            get { return command.CommandText; }
            set
            {
                command.CommandText = value == null ? null
                    : SdoGeomPackage.Replace(UpdateAlias.Replace(DeleteWithoutFrom.Replace(value, "DELETE FROM ", 1), "UPDATE $1 AS $2 SET", 1), "");
            }
        }

        public int CommandTimeout
        {
            get { return command.CommandTimeout; }
            set { command.CommandTimeout = value; }
        }

        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        public IDbConnection Connection
        {
            get { return command.Connection; }
            set { command.Connection = value; }
        }

        public IDataParameterCollection Parameters
        {
            get { return command.Parameters; }
        }

        public IDbTransaction Transaction
        {
            get { return command.Transaction; }
            set { command.Transaction = value; }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get { return command.UpdatedRowSource; }
            set { command.UpdatedRowSource = value; }
        }

        public void Cancel()
        {
            command.Cancel();
        }

        public IDbDataParameter CreateParameter()
        {
            return command.CreateParameter();
        }

        public int ExecuteNonQuery()
        {
            try
            {
                return command.ExecuteNonQuery();
            }
            catch (DbException e)
            {
                throw new IMException(e.Message, e);
            }
        }

        public IDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            try
            {
                return command.ExecuteReader(behavior);
            }
            catch (DbException e)
            {
                throw new IMException(e.Message, e);
            }
        }

        public object ExecuteScalar()
        {
            try
            {
                return command.ExecuteScalar();
            }
            catch (DbException e)
            {
                throw new IMException(e.Message, e);
            }
        }

        public void Prepare()
        {
            command.Prepare();
        }

        public void Dispose()
        {
            command.Dispose();
        }
    }
}
