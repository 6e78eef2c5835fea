// Stand-in for the CAD host's plot settings: plotter, paper, rotation, scale.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class PlotSettings
    {
    }
}
