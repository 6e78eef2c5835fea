// Stand-in for the survey module's error for a case its code does not handle.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class UnexpectedException : IndustryModelException
    {
        public UnexpectedException(string message) : base(message)
        {
        }
    }
}
