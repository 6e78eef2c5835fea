namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Code types (word 43) of the code blocks that describe the project or a station; every other
    /// code type belongs to a measurement (MBCodeTypes).
    /// </summary>
    public enum CBCodeTypes
    {
        unknown = 0,
        projectInfo1 = 1,
        projectInfo2 = 2,
        baseStation = 3,
        freeStation = 4,
        transStation = 5
    }
}
