// Stand-in for the framework's plot output settings: plotter, paper, orientation, file output.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotInfo
    {
    }
}
