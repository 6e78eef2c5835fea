// Stand-in for the framework's map place holder of a plot: captures, scale and display model.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotMap
    {
    }
}
