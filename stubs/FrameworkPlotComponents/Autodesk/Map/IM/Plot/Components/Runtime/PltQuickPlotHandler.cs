// Stand-in for the plot components' quick plots: temporary plots made from a template to be previewed or plotted, deleted when the workspace closes.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.Runtime
{
    public static class PltQuickPlotHandler
    {
        private static readonly List<IPlotLibrary> libraries = new List<IPlotLibrary>();

        /// <summary>A temporary plot of the template, in the template's group.</summary>
        public static IPlot CreateTemporaryPlot(PlotTemplate template)
        {
            IPlot plot = template.CreatePlot(template.Name + " (quick plot)", (PlotGroup)template.ParentGroup, true);
            lock (libraries)
            {
                if (!libraries.Contains(template.Connection.Library))
                    libraries.Add(template.Connection.Library);
            }
            return plot;
        }

        /// <summary>Deletes the temporary plots of the libraries quick plots were made in.</summary>
        public static void DeleteTemporaryPlots()
        {
            List<IPlotLibrary> known;
            lock (libraries)
            {
                known = libraries.ToList();
                libraries.Clear();
            }
            foreach (IPlotLibrary library in known)
                library.DeleteTemporaryInstances();
        }
    }
}
