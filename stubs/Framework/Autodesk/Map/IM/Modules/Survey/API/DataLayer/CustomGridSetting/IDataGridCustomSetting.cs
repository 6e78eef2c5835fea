// Stand-in for the survey API's interface of a grid whose column settings are stored.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public interface IDataGridCustomSetting
    {
        int ColumnCount { get; }
    }
}
