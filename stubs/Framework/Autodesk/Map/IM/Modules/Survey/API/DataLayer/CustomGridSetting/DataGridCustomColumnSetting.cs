// Stand-in for DataGridCustomColumnSetting.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomColumnSetting
    {
    }
}
