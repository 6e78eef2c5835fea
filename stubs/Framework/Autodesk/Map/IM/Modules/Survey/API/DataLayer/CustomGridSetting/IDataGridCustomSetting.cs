// Stand-in for IDataGridCustomSetting.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public interface IDataGridCustomSetting
    {
    }
}
