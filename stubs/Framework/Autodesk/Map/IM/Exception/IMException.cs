// Stand-in for the framework's data-layer exception: raised when the database refuses a statement.
namespace Autodesk.Map.IM.Exception
{
    public class IMException : IndustryModelException
    {
        public IMException(string message) : base(message)
        {
        }

        public IMException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
