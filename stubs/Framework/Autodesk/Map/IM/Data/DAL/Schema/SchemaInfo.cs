// Stand-in for the framework's schema information of a connection: the columns of its tables, read when first used.
using Autodesk.Map.IM.Tools.Delegates;

namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public class SchemaInfo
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
    }
}
