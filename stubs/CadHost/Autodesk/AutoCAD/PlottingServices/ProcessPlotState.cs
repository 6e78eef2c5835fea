// Stand-in for the CAD host's states of its plot process.
namespace Autodesk.AutoCAD.PlottingServices
{
    public enum ProcessPlotState
    {
        NotPlotting = 0,
        ForegroundPlotting = 1
    }
}
