// Stand-in for the survey module's grid ids of the measurement grids; the numbers are the grid ids.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public enum DataGridCustomType
    {
        MeasurementTransformationResults = 11
    }
}
