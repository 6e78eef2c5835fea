/*
 * Builds a survey import error from a resource template filled with the session number, converted
 * to text, and the session identifier; no free message is taken.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI.Properties;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportCoordinateSessionTypeException : SurveyImportException
    {
        public ImportCoordinateSessionTypeException(long fidSession, [CanBeNull] string identifier)
            : base(string.Format(Resources.SessionIsUnsupoortedByGPS, System.Convert.ToString(fidSession), identifier))
        {
        }
    }
}
