// Stand-in for the framework's view utility of a connection: the views that read a table.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data.DAL.Schema;

namespace Autodesk.Map.IM.Data
{
    public class Views
    {
        private readonly TBConnection connection;

        public Views(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The names of the views reading the table or view; null when the database has no such table.</summary>
        public string[] GetViews(string tableName)
        {
            ITable table;
            return connection.GetSchemaInfo().TryGetTable(tableName, out table) ? table.DependentViewsAndSynonyms.Select(v => v.Name).ToArray() : null;
        }
    }
}
