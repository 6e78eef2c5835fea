namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    /// <summary>
    /// Fixed codes; member order does not match numeric order for the face measurements.
    /// </summary>
    public enum MeasureType : long
    {
        FirstHousetop = 1,
        SecondHousetop = 2,
        FirstManhole = 3,
        SecondManhole = 4,
        SecondFaceMeasurement = 5,
        FirstFaceMeasurement = 6,
        ObservationsToCoordinateDerivation = 7,
        Coordinates = 8,

        // The RO plug-in's names of the first and second face.
        Backsight = FirstFaceMeasurement,
        Foresight = SecondFaceMeasurement
    };
}
