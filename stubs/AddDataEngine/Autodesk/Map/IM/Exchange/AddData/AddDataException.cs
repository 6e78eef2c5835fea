// Stand-in for the add-data engine's error: a failure of adding data, reported to the user.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Exchange.AddData
{
    public class AddDataException : IndustryModelException
    {
        public AddDataException(string message) : base(message)
        {
        }

        public AddDataException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
