// Stand-in for the plot components' plot command: renders each selected plot and sends it to its plotter.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_READ, true)]
    public class PltPlotCommand : PltCommand
    {
        public PltPlotCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            var plots = Library.GetSelectedLibraryItems<IPlot>();
            foreach (IPlot plot in plots)
                RenderPlot(plot, true);
            return plots.Count > 0;
        }
    }
}
