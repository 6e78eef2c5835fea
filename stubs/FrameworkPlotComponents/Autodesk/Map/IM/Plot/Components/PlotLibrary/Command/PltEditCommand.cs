// Stand-in for the plot components' edit command: takes the selected plot (or template) into editing.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_UPDATE, true)]
    public class PltEditCommand : PltCommand
    {
        public PltEditCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            IPlotBase item = Library.GetSelectedLibraryItems<IPlotBase>().FirstOrDefault();
            if (item == null || item.InUse)
                return false;
            item.InUse = true;
            return true;
        }
    }
}
