namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// The user coding of the code blocks in a GSI file.
    /// </summary>
    public enum GSIUserFormat
    {
        Unknown = 0,
        CPlan1 = 1
    }
}
