// Stand-in for the framework's database error of a table or view that the database lacks.
namespace Autodesk.Map.IM.Exception.DbException
{
    public class TableViewNotExistsException : IMException
    {
        public TableViewNotExistsException(string message, string sql)
            : base(message, sql)
        {
        }
    }
}
