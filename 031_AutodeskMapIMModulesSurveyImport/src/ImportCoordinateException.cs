/*
 * Builds a survey import error for a measured coordinate by filling a resource template with the
 * session number, converted to text, the identifier and the message.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI.Properties;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportCoordinateException : SurveyImportException
    {
        public ImportCoordinateException(long fidSession, [CanBeNull] string identifier, [NotNull] string message)
            : base(
                string.Format(Resources.MeasurementAndSessionNumber, System.Convert.ToString(fidSession), identifier,
                              message))
        {
        }
    }
}
