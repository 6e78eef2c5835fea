namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// The words a coordinate measurement needs.
    /// </summary>
    public enum CoordinateGSIWordIndices
    {
        eastCoordinate = MeasureWordIndices.easting,
        northCoordinate = MeasureWordIndices.northing
    }
}
