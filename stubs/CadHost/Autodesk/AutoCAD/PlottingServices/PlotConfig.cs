// Stand-in for the CAD host's plot device configuration.
namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotConfig
    {
    }
}
