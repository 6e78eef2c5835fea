// Stand-in for DataGridCustomUnitTypeEventArgs.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public class DataGridCustomUnitTypeEventArgs
    {
    }
}
