/*
 * Reports a GSI file that breaks the format or its user coding; each constructor hands a message,
 * and optional word index or line number turned into strings, to GSIImportException.
 */
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions
{
    /// <summary>
    /// The file does not follow the GSI format or its user coding.
    /// </summary>
    public class GSIFormatException : GSIImportException
    {
        /// <summary>
        /// Without a message, the resource text for an unsupported file is used.
        /// </summary>
        public GSIFormatException() : base(Resources.ExceptionGSIFormatUnsupportFile)
        {
        }

        public GSIFormatException(string message) : base(message)
        {
        }

        public GSIFormatException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public GSIFormatException(string message, int errorLine) : base(message, errorLine.ToString())
        {
        }

        /// <summary>
        /// The word index goes before the line number, so the message's placeholders must take them
        /// in that order.
        /// </summary>
        public GSIFormatException(string message, int wordIndex, int errorLine)
            : base(message, wordIndex.ToString(), errorLine.ToString())
        {
        }

        public GSIFormatException(string message, params string[] parameters) : base(message, parameters)
        {
        }
    }
}
