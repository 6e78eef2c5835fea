using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions
{
    /// <summary>
    /// More messages than the threshold: the import stops.
    /// </summary>
    public class MessageException : GSIImportException
    {
        public MessageException(long threshold) : base(Resources.ExceptionMessagesBeyondThreshold0, threshold.ToString())
        {
        }
    }
}
