// Stand-in for the framework's data-layer exception: a failed database statement and its SQL text.
namespace Autodesk.Map.IM.Exception
{
    public class IMException : IndustryModelException
    {
        public IMException(string message, string commandText) : base(message)
        {
            CommandText = commandText;
        }

        /// <summary>The SQL statement that failed.</summary>
        public string CommandText { get; }
    }
}
