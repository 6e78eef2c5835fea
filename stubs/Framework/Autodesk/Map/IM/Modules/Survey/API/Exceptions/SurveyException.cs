// Stand-in for the survey API's root exception.
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class SurveyException : IndustryModelException
    {
        public SurveyException(string message)
            : base(message)
        {
        }

        public SurveyException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>An exception whose message is a format with the parameters filled in.</summary>
        public SurveyException(string message, System.Exception innerException, params string[] parameters)
            : base(message, innerException, parameters)
        {
        }
    }
}
