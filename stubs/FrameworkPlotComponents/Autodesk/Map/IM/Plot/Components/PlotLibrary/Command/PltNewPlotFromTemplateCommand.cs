// Stand-in for the plot components' new plot command: makes a plot of the selected template (or the first template of the selected group) and selects it.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_INSERT, true)]
    public class PltNewPlotFromTemplateCommand : PltCommand
    {
        public PltNewPlotFromTemplateCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            IPlotLibraryItem item = Library.GetSelectedLibraryItems<IPlotLibraryItem>().FirstOrDefault();
            var template = item as PlotTemplate ?? (item as IPlotLibraryGroup)?.Items.OfType<PlotTemplate>().FirstOrDefault();
            if (template == null)
                return false;
            // The plot goes into the selected plot group, else beside the template's group.
            var group = item as PlotGroup;
            if (group == null || group.IsTemplateGroup)
                group = (PlotGroup)(template.ParentGroup.ParentGroup ?? template.ParentGroup);
            int number = group.Items.Count(i => i is IPlot) + 1;
            IPlot plot = template.CreatePlot(template.Name + " " + number, group, false);
            Library.Select(plot);
            return true;
        }
    }
}
