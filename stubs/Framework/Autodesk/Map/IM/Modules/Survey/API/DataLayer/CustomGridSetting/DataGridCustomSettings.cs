// Stand-in for DataGridCustomSettings.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomSettings
    {
    }
}
