// Stand-in for the framework's plot template: the paper, scale and map place holders plots are made from.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotTemplate : IPlotBase
    {
    }
}
