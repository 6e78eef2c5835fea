// Stand-in for the CAD host's plot settings validator: plotter and paper lists.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class PlotSettingsValidator
    {
    }
}
