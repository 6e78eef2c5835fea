// Stand-in for the framework's exception: the database user lacks a privilege on a table.
namespace Autodesk.Map.IM.Exception.DbException
{
    public class InsufficientDbPrivilegesException : IMException
    {
        public InsufficientDbPrivilegesException(string message, string sql)
            : base(message, sql)
        {
        }
    }
}
