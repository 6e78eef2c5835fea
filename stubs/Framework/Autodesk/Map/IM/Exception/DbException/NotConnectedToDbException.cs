// Stand-in for the framework's database error: the connection to the database is closed.
namespace Autodesk.Map.IM.Exception.DbException
{
    public class NotConnectedToDbException : IMException
    {
        public NotConnectedToDbException(string message) : base(message)
        {
        }
    }
}
