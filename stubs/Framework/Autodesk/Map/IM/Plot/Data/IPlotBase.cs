// Stand-in for the framework's plot or plot template: paper, scale, rotation and map place holders.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotBase
    {
    }
}
