// Stand-in for the framework's data-layer exception: raised when the database refuses a statement, with the statement's SQL text.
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

        public IMException(string message, string commandText) : base(message)
        {
            CommandText = commandText;
        }

        /// <summary>The SQL statement that failed.</summary>
        public string CommandText { get; }
    }
}
