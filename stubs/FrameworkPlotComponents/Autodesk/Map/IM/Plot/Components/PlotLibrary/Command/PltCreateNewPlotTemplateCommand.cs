// Stand-in for the plot components' new template command: makes a template in the selected template group (or a copy of the selected template beside it) and selects it.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_INSERT, true)]
    public class PltCreateNewPlotTemplateCommand : PltCommand
    {
        public PltCreateNewPlotTemplateCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            IPlotLibraryItem item = Library.GetSelectedLibraryItems<IPlotLibraryItem>().FirstOrDefault();
            var source = item as PlotTemplate;
            var group = source != null ? (PlotGroup)source.ParentGroup : item as PlotGroup;
            if (group == null || !group.IsTemplateGroup)
                return false;
            PlotTemplate template = group.CreateTemplate("New template " + (group.Items.OfType<IPlotTemplate>().Count() + 1));
            if (source != null)
                template.CopyFrom(source);
            Library.Select(template);
            return true;
        }
    }
}
