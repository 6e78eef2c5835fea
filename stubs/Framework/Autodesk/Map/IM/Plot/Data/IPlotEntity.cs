// Stand-in for the framework's plot entity: a plot, plot template or plot map with its feature.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotEntity
    {
    }
}
