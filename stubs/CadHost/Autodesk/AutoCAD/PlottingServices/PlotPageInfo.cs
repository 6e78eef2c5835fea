// Stand-in for the CAD host's description of one plotted page.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotPageInfo : DisposableWrapper
    {
    }
}
