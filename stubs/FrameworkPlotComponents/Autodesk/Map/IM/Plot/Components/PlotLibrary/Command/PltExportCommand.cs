// Stand-in for the plot components' export command: writes the selected templates (those in selected groups too) with their paper, scale, rotation, paper cover and output settings to a file named at the command line, as plain XML.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_READ, true)]
    public class PltExportCommand : PltCommand
    {
        public PltExportCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            IList<PlotTemplate> templates = ItemsOf<PlotTemplate>(Library.GetSelectedLibraryItems<IPlotLibraryItem>());
            if (templates.Count == 0)
                return false;
            string fileName = ((BaseCommandRegistry)Library.Connection.Document.Application.Services.GetService(typeof(ICommandRegistry))).GetCommandParameter("File to export the plot templates to:");
            if (string.IsNullOrEmpty(fileName))
                return false;
            new XDocument(new XElement("PlotTemplates", templates.Select(Element))).Save(fileName);
            return true;
        }

        private static XElement Element(PlotTemplate template)
        {
            IPlotInfo info = template.PlotInfo;
            return new XElement("PlotTemplate",
                new XAttribute("Name", template.Name),
                new XAttribute("Plotter", info.PlotterName ?? string.Empty),
                new XAttribute("Paper", info.PaperName ?? string.Empty),
                new XAttribute("Landscape", info.IsLandscape),
                new XAttribute("Scale", template.PlotScale == null ? string.Empty : template.PlotScale.NormalizedDenominator.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Rotation", template.Rotation.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("MarginX", info.PlotMarginOffsetX?.ToString(CultureInfo.InvariantCulture) ?? string.Empty),
                new XAttribute("MarginY", info.PlotMarginOffsetY?.ToString(CultureInfo.InvariantCulture) ?? string.Empty),
                new XAttribute("PlotToFile", info.PlotToFileActive),
                new XAttribute("FileName", info.PlotToFileName ?? string.Empty),
                new XAttribute("Overwrite", info.PlotToFileOverwrite),
                // The corners of the paper cover as "x y" pairs, separated by commas.
                new XAttribute("Cover", template.PaperCover == null ? string.Empty : string.Join(",", template.PaperCover.Select(p =>
                    p.X.ToString(CultureInfo.InvariantCulture) + " " + p.Y.ToString(CultureInfo.InvariantCulture)))));
        }
    }
}
