// Stand-in for the framework's plot template: makes plots with its values and map place holders.
namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotTemplate : PlotBase, IPlotTemplate
    {
        internal PlotTemplate(PlotLibrary library, PlotGroup group, string name)
            : base(library, group, name)
        {
        }

        /// <summary>A new plot of the template in the group (temporary ones are deleted when the workspace closes).</summary>
        public PlotInstance CreatePlot(string name, PlotGroup group, bool temporary)
        {
            var plot = new PlotInstance(Library, group, name, temporary);
            plot.CopyFrom(this);
            group.Add(plot);
            return plot;
        }
    }
}
