// Stand-in for the survey module's grid ids of the result form grids; the numbers are the grid ids.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public enum GridSettingModelType
    {
        MeasurementsPointsResultForm = 25,
        DistributedCoordinates = 28
    }
}
