namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Words of a measurement code block: field code, target height (mm) and offset (mm).
    /// </summary>
    public enum MeasureBlockGSIWordIndices
    {
        fieldCode = 44,
        targetHeight = 45,
        longitudeOffset = 46
    }
}
