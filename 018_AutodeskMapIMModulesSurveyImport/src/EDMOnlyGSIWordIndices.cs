namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// The word a distance-only measurement needs.
    /// </summary>
    public enum EDMOnlyGSIWordIndices
    {
        distatnce = MeasureWordIndices.slopeDistance
    }
}
