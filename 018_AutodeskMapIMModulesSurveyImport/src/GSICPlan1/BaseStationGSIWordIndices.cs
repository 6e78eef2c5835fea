namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Words of a station code block: point number, instrument height (mm) and field code.
    /// </summary>
    public enum BaseStationGSIWordIndices
    {
        pointNumber = 44,
        instrumentHeight = 45,
        fieldCode = 46
    }
}
