// Stand-in for the survey API's exception helpers.
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public static class SurveyExceptionUtil
    {
        /// <summary>True for failures of the survey data or of the data layer under it.</summary>
        public static bool IsDataException(System.Exception exception)
        {
            return exception is SurveyDataException || exception is LoadLayerObjectsException || exception is IMException;
        }
    }
}
