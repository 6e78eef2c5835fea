// Stand-in for the framework's plot data connection: the plot library of one document.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotConnection
    {
    }
}
