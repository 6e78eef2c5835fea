// Stand-in for the framework's exception of a job that is not in the database.
namespace Autodesk.Map.IM.Exception.DbException
{
    public class NoSuchJobFoundException : System.Exception
    {
        public NoSuchJobFoundException(string message)
            : base(message)
        {
        }
    }
}
