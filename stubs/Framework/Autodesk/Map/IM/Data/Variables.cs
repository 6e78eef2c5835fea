// Stand-in for the framework's variables of a document: rows of the TB_VARIABLE table (NAME, VALUE, USER_ID, DESCRIPTION), made on first use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class Variables
    {
        internal const string VariableTable = "TB_VARIABLE";

        private readonly TBConnection connection;

        internal Variables(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The id of the connected user: the name the process runs under (an SQLite database has no users of its own).</summary>
        public string UserID
        {
            get { return Environment.UserName; }
        }

        public bool ContainsUserVariable(string name)
        {
            return Read(name) != null;
        }

        /// <summary>The connected user's variable of that name, or null.</summary>
        public Variable this[string name]
        {
            get { return Read(name); }
        }

        public void Add(Variable variable)
        {
            Store(variable);
        }

        internal void Store(Variable variable)
        {
            CreateTable();
            connection.QueryRows("DELETE FROM " + VariableTable + " WHERE NAME = @P1 AND USER_ID = @P2", variable.Name, variable.UserId ?? UserID);
            connection.QueryRows("INSERT INTO " + VariableTable + " (NAME, VALUE, USER_ID, DESCRIPTION) VALUES (@P1, @P2, @P3, @P4)",
                variable.Name, variable.Value, variable.UserId ?? UserID, variable.Description);
        }

        private Variable Read(string name)
        {
            if (!new DBTable(connection, VariableTable).Exists())
            {
                return null;
            }

            Dictionary<string, object> row = connection.QueryRows("SELECT VALUE, USER_ID, DESCRIPTION FROM " + VariableTable + " WHERE NAME = @P1 AND USER_ID = @P2", name, UserID).FirstOrDefault();
            return row == null ? null : new Variable(connection, name, row["VALUE"] as string, row["USER_ID"] as string, row["DESCRIPTION"] as string);
        }

        private void CreateTable()
        {
            connection.QueryRows("CREATE TABLE IF NOT EXISTS " + VariableTable + " (NAME TEXT NOT NULL, VALUE TEXT, USER_ID TEXT, DESCRIPTION TEXT)");
        }
    }
}
