// Stand-in for the survey module's grid ids of the result grids; the numbers are the grid ids.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public enum GridType
    {
        Result_CalculatedCoord = 27
    }
}
