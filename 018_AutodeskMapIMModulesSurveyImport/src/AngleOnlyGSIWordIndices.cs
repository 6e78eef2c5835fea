namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// The word a theodolite measurement needs.
    /// </summary>
    public enum AngleOnlyGSIWordIndices
    {
        horizontalAngle = MeasureWordIndices.horizontalAngle
    }
}
