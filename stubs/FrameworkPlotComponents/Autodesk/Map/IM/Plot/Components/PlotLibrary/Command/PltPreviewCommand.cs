// Stand-in for the plot components' preview command: renders the selected plot (a template through a temporary quick plot) without plotting it.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Components.Runtime;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_READ, true)]
    public class PltPreviewCommand : PltCommand
    {
        public PltPreviewCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            IPlotBase item = Library.GetSelectedLibraryItems<IPlotBase>().FirstOrDefault();
            if (item == null)
                return false;
            var template = item as PlotTemplate;
            IPlotBase plot = template != null ? PltQuickPlotHandler.CreateTemporaryPlot(template) : item;
            return RenderPlot(plot, false) != null;
        }
    }
}
