namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Words of the second project code block: project and change numbers, air temperature and
    /// pressure.
    /// </summary>
    public enum ProjectTwoGSIWordIndices
    {
        projectNum = 44,
        changeNum = 45,
        airTemperature = 46,
        airPressure = 47
    }
}
