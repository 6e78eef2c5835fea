namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Words of the first project code block: date (DDMMYY), time (HHMM), operator, instrument.
    /// </summary>
    public enum ProjectOneGSIWordIndices
    {
        date = 44,
        time = 45,
        fieldOperatorName = 46,
        instrumentType = 47
    }
}
