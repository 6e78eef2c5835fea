/*
 * Wraps a plain message as a survey import error, with no resource formatting.
 */
namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportInvalidDataException : SurveyImportException
    {
        public ImportInvalidDataException(string message) : base(message)
        {
        }
    }
}
