// Stand-in for the framework's plot connection factory: one plot data connection per document connection, while the document's database holds the plot data model (PLT_PLOT).
using System.Collections.Generic;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotConnectionFactory
    {
        private readonly Dictionary<TBConnection, PlotConnection> connections = new Dictionary<TBConnection, PlotConnection>();

        private PlotConnectionFactory()
        {
        }

        public static PlotConnectionFactory Instance { get; } = new PlotConnectionFactory();

        /// <summary>Whether the document's data model holds the plot feature classes.</summary>
        public bool HasPlotDataModel(TBConnection connection)
        {
            return connection != null && connection.FeatureClasses.Contains("PLT_PLOT") && connection.FeatureClasses.Contains("PLT_PLOT_MAP");
        }

        /// <summary>The plot connection of the document connection (a new one once the last was invalidated); null without the plot data model.</summary>
        public IPlotConnection CreateConnection(Forms.Application application, TBConnection connection)
        {
            if (!HasPlotDataModel(connection))
                return null;
            lock (connections)
            {
                PlotConnection plotConnection;
                if (!connections.TryGetValue(connection, out plotConnection) || !plotConnection.Valid)
                {
                    connections[connection] = plotConnection = new PlotConnection(application, connection);
                    if (application != null)
                        application.WorkspaceClosed += (sender, e) => plotConnection.Invalidate();
                }
                return plotConnection;
            }
        }
    }
}
