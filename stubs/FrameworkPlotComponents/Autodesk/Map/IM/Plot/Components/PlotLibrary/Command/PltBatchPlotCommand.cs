// Stand-in for the plot components' batch plot command: plots every plot of the selected groups (and the selected plots).
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_READ, true)]
    public class PltBatchPlotCommand : PltCommand
    {
        public PltBatchPlotCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            var plots = ItemsOf<IPlot>(Library.GetSelectedLibraryItems<IPlotLibraryItem>());
            foreach (IPlot plot in plots)
                RenderPlot(plot, true);
            return plots.Count > 0;
        }
    }
}
