namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// Layout of a GSI word: word index (2), data information (4, the last one the unit), sign,
    /// data (8 or 16) and a blank. Positions are 0-based.
    /// </summary>
    public static class GSIConstants
    {
        public const int wordLengthGSI8 = 16;
        public const int wordLengthGSI16 = 24;
        public const int commonDataUnitIndex = 5;
        public const int commonDataSignIndex = 6;
    }
}
