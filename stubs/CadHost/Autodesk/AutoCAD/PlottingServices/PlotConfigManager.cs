// Stand-in for the CAD host's plot device manager.
namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotConfigManager
    {
    }
}
