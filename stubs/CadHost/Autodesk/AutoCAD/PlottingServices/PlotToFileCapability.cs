// Stand-in for the CAD host's ability of a plot device to plot to a file.
namespace Autodesk.AutoCAD.PlottingServices
{
    public enum PlotToFileCapability
    {
        NoPlotToFile = 0,
        PlotToFileAllowed = 1,
        MustPlotToFile = 2
    }
}
