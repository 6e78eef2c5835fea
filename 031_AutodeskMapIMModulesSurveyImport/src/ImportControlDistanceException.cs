/*
 * Builds a survey import error for a control distance by filling a resource template with the from
 * and to identifiers and the message.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI.Properties;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public class ImportControlDistanceException : SurveyImportException
    {
        /// <summary>
        /// A null identifier is written as an empty string by string.Format.
        /// </summary>
        public ImportControlDistanceException([CanBeNull] string fromIdentifier, [CanBeNull] string toIdentifier, [NotNull] string message)
            : base(
                string.Format(Resources.ControlDistanceMeasureIdentifiers, fromIdentifier, toIdentifier,
                              message))
        {
        }
    }
}
