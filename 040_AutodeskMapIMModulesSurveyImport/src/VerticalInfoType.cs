namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// What the vertical columns of a measurement line hold, as the inline "hc" value in force
    /// says: 2 a zenith angle, 5 a height difference, anything else is not supported.
    /// </summary>
    internal enum VerticalInfoType
    {
        UnSupported,
        Zenith,
        HeightDifference
    }
}
