// Stand-in for the survey module's table of grid ids of the field code list grids.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public static class SurveyDataGridCustomSettings
    {
        /// <summary>The grid ids of the field code list manager's grids.</summary>
        public enum CustomGridSettingTables
        {
            ManageFieldCodeListCalculation = 40,
            ManageFieldCodeListDistribution = 41
        }
    }
}
