namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions
{
    /// <summary>
    /// A station code block lacks what a station needs.
    /// </summary>
    public class StationException : GSIImportException
    {
        public StationException(string message, params string[] parameters) : base(message, parameters)
        {
        }
    }
}
