namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions
{
    /// <summary>
    /// Base of the errors that stop a GSI import; the import turns them into an ImportException.
    /// </summary>
    public abstract class GSIImportException : Autodesk.Map.IM.Exception.IndustryModelException
    {
        protected GSIImportException(string message) : base(message)
        {
        }

        protected GSIImportException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        protected GSIImportException(string message, params string[] parameters) : base(message, parameters)
        {
        }
    }
}
