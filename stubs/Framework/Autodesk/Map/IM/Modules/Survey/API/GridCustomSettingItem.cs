// Stand-in for the survey module's grid ids of the control distance grids.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum GridCustomSettingItem
    {
        MeasurementControlDistanceData = 53,
        MeasurementControlDistanceResults = 54
    }
}
