namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// Word width of a GSI file: 8 data characters per word, or 16 (lines starting with '*').
    /// </summary>
    public enum GSIType
    {
        Unknown = 0,
        GSI8 = 8,
        GSI16 = 16
    }
}
