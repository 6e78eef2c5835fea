// Stand-in for the survey module's value lists of the grid settings.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public static class ValueLists
    {
        /// <summary>The grid ids of the grids by the data they show.</summary>
        public enum DataSourceType
        {
            DistributeCoordinates = 7
        }
    }
}
