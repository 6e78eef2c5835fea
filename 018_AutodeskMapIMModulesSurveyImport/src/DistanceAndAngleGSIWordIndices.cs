namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// The word a tacheometer measurement with height difference needs.
    /// </summary>
    public enum DistanceAndAngleGSIWordIndices
    {
        heightDifference = MeasureWordIndices.heightDifference
    }
}
