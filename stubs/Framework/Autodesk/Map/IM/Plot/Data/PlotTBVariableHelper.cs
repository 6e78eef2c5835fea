// Stand-in for the framework's title block variables of plots: the values a plot's title block shows, written to (and cleared from) the document's connection in memory.
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotTBVariableHelper
    {
        private static readonly Dictionary<TBConnection, IDictionary<string, string>> written = new Dictionary<TBConnection, IDictionary<string, string>>();

        /// <summary>The plot's title block values: its name, id, scale, plotter and paper.</summary>
        public IDictionary<string, string> GetDefaultTBVariables(IPlotBase plot)
        {
            return new Dictionary<string, string>
            {
                { "PLOT_NAME", plot.Name },
                { "PLOT_FID", plot.Feature.FID.ToString(CultureInfo.InvariantCulture) },
                { "PLOT_SCALE", plot.PlotScale == null ? string.Empty : plot.PlotScale.ToString() },
                { "PLOT_PLOTTER", plot.PlotInfo == null ? string.Empty : plot.PlotInfo.PlotterName },
                { "PLOT_PAPER", plot.PlotInfo == null ? string.Empty : plot.PlotInfo.PaperName }
            };
        }

        /// <summary>Makes the values the connection's title block variables.</summary>
        public void WriteTBVariable(TBConnection connection, IDictionary<string, string> variables)
        {
            lock (written)
                written[connection] = new Dictionary<string, string>(variables);
        }

        /// <summary>The title block variables written to the connection; empty when none are.</summary>
        public static IDictionary<string, string> GetTbVariables(TBConnection connection)
        {
            lock (written)
            {
                IDictionary<string, string> variables;
                return written.TryGetValue(connection, out variables) ? new Dictionary<string, string>(variables) : new Dictionary<string, string>();
            }
        }

        /// <summary>Clears the named title block variables of the connection (all of them when no names are given).</summary>
        public static void ClearTbVariable(IPlotConnection plotConnection, ICollection<string> variableNames)
        {
            if (plotConnection == null)
                return;
            lock (written)
            {
                IDictionary<string, string> variables;
                if (!written.TryGetValue(plotConnection.Connection, out variables))
                    return;
                if (variableNames == null)
                    written.Remove(plotConnection.Connection);
                else
                    foreach (string name in variableNames)
                        variables.Remove(name);
            }
        }
    }
}
