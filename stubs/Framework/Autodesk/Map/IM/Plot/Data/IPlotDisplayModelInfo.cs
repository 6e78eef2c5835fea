// Stand-in for the framework's display model setting of a map place holder: the display model (resource id) and its map.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotDisplayModelInfo
    {
        string DisplayModel { get; }

        string DisplayModelMap { get; }
    }
}
