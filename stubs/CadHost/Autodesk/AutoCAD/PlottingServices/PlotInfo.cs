// Stand-in for the CAD host's plot job description: the layout to plot.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotInfo : DisposableWrapper
    {
        /// <summary>The layout to plot, with its plot settings.</summary>
        public ObjectId Layout { get; set; }
    }
}
