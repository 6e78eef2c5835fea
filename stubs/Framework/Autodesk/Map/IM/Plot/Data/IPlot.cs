// Stand-in for the framework's plot: a plot made from a template.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlot : IPlotBase
    {
        /// <summary>Whether the plot is a temporary one (made for a quick plot), deleted when the workspace closes.</summary>
        bool IsTemporary { get; }
    }
}
