// Stand-in for the CAD host's plot factory: the plot engine, whether a plot runs, and the sheets plotted to devices in this session (the host has no printer to send them to).
using System.Collections.Generic;

namespace Autodesk.AutoCAD.PlottingServices
{
    public static class PlotFactory
    {
        /// <summary>NotPlotting unless an engine is between BeginPlot and EndPlot.</summary>
        public static ProcessPlotState ProcessPlotState { get; internal set; } = ProcessPlotState.NotPlotting;

        /// <summary>The sheets plotted to a device (not to a file): the plot description of each, in order.</summary>
        public static IList<string> PlottedSheets { get; } = new List<string>();

        public static PlotEngine CreatePublishEngine() => new PlotEngine();
    }
}
