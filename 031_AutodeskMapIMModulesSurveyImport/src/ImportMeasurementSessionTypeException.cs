/*
 * Builds a survey import error from a resource template filled with the session number, as text,
 * and the session identifier.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI.Properties;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportMeasurementSessionTypeException : SurveyImportException
    {
        public ImportMeasurementSessionTypeException(long fidSession, string identifier)
            : base(string.Format(Resources.SessionIsUnsupoortedByTachymeter, System.Convert.ToString(fidSession), identifier))
        {
        }
    }
}
