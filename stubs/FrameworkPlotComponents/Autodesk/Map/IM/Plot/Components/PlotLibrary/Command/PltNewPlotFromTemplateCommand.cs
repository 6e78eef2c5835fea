// Stand-in for the plot components' new plot command: makes a plot of the selected template (or the first template of the selected group), places it at the point the user gives on the host's command line, and selects it.
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;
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
            // The cover is worked out before the plot is made: a paper the plot API refuses leaves no plot.
            var document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            bool placeable = document != null && PltTools.PaperCover(template, new Point()) != null;
            PlotInstance plot = template.CreatePlot(template.Name + " " + number, group, false);
            // The paper is laid with its first corner at the point; without a point the plot keeps the template's place.
            if (placeable)
            {
                PromptPointResult corner = document.Editor.GetPoint(new PromptPointOptions("\nLower left corner of the plot '" + plot.Name + "' (Enter: the template's place):") { AllowNone = true });
                if (corner.Status == PromptStatus.OK)
                    plot.PaperCover = PltTools.PaperCover(plot, new Point(corner.Value.X, corner.Value.Y));
            }
            Library.Select(plot);
            return true;
        }
    }
}
