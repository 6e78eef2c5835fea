// Stand-in for the framework's error of a table the database does not hold.
namespace Autodesk.Map.IM.Data
{
    public class TableNotFoundException : System.Exception
    {
        public TableNotFoundException(string tableName)
            : base("Table " + tableName + " not found.")
        {
            TableName = tableName;
        }

        public string TableName { get; }
    }
}
