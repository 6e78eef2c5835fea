namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions
{
    /// <summary>
    /// A word's unit does not match the unit the import expects.
    /// </summary>
    public class UnitException : GSIImportException
    {
        public UnitException(string message, int errorLine) : base(message, errorLine.ToString())
        {
        }
    }
}
