// Stand-in for DataGridCustomSetting.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomSetting
    {
    }
}
