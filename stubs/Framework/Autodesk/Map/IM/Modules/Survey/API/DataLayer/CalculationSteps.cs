// Stand-in for the survey module's calculation steps of a project, in the order a calculation reaches them.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum CalculationSteps
    {
        Undefined = 0,
        None,
        Open,
        Selection,
        GridSetup,
        ImportMeasurementsStart,
        AdustImportChanges,
        ImportMeasurementsFinished,
        ConnectionPointsFound,
        ComputePlaneCoordinates,
        ComputeApproximation,
        ApproximationSucceed,
        FindIdenticalPoints,
        FindConnectingPoints,
        FindExistingPoints,
        ConnectionPointsFixed,
        Compute,
        Calculate,
        Calculated,
        CalculationSucceed,
        BuildNetPlan,
        DistributePoints
    }
}
