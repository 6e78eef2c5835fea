// Stand-in for the plot components' import command: reads plot templates (paper, scale, rotation, paper cover and output settings) from a file (written by the export command) named at the command line into the selected template group.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components.PlotLibrary.Command
{
    [PltMinPermission(PrivilegeType.PRIVILEGES_INSERT, true)]
    public class PltImportCommand : PltCommand
    {
        public PltImportCommand(PltPlotLibrary library)
            : base(library)
        {
        }

        protected override bool Run()
        {
            var group = Library.GetSelectedLibraryItems<PlotGroup>().FirstOrDefault(g => g.IsTemplateGroup);
            if (group == null)
                return false;
            string fileName = ((BaseCommandRegistry)Library.Connection.Document.Application.Services.GetService(typeof(ICommandRegistry))).GetCommandParameter("File to import the plot templates from:");
            if (string.IsNullOrEmpty(fileName))
                return false;
            foreach (XElement element in XDocument.Load(fileName).Root.Elements("PlotTemplate"))
            {
                PlotTemplate template = group.CreateTemplate((string)element.Attribute("Name"));
                template.PlotInfo = new PlotOutputInfo
                {
                    PlotterName = (string)element.Attribute("Plotter"),
                    PaperName = (string)element.Attribute("Paper"),
                    IsLandscape = (bool)element.Attribute("Landscape"),
                    PlotMarginOffsetX = Number((string)element.Attribute("MarginX")),
                    PlotMarginOffsetY = Number((string)element.Attribute("MarginY")),
                    PlotToFileActive = (bool)element.Attribute("PlotToFile"),
                    PlotToFileName = (string)element.Attribute("FileName"),
                    PlotToFileOverwrite = (bool)element.Attribute("Overwrite")
                };
                string scale = (string)element.Attribute("Scale");
                if (!string.IsNullOrEmpty(scale))
                    template.PlotScale = new Scale(1, double.Parse(scale, CultureInfo.InvariantCulture));
                template.Rotation = double.Parse((string)element.Attribute("Rotation"), CultureInfo.InvariantCulture);
                string cover = (string)element.Attribute("Cover");
                if (!string.IsNullOrEmpty(cover))
                    template.PaperCover = new Polygon(cover.Split(',').Select(p => p.Split(' ')).Select(xy => new LinePoint(Number(xy[0]).Value, Number(xy[1]).Value)));
            }
            return true;
        }

        /// <summary>The number the text gives (invariant culture); null for no text.</summary>
        private static double? Number(string text)
        {
            return string.IsNullOrEmpty(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
