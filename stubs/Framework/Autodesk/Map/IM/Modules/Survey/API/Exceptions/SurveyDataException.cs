// Stand-in for the survey module's data exception: the survey data does not allow the step asked for.
namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class SurveyDataException : SurveyException
    {
        public SurveyDataException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
