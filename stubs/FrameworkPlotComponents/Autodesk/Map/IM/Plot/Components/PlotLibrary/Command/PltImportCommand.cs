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
            // The whole file is read before a template is made; a missing flag reads as false.
            var read = XDocument.Load(fileName).Root.Elements("PlotTemplate").Select(element => new
            {
                Name = (string)element.Attribute("Name"),
                Info = new PlotOutputInfo
                {
                    PlotterName = (string)element.Attribute("Plotter"),
                    PaperName = (string)element.Attribute("Paper"),
                    IsLandscape = (bool?)element.Attribute("Landscape") == true,
                    PlotMarginOffsetX = Number((string)element.Attribute("MarginX")),
                    PlotMarginOffsetY = Number((string)element.Attribute("MarginY")),
                    PlotToFileActive = (bool?)element.Attribute("PlotToFile") == true,
                    PlotToFileName = (string)element.Attribute("FileName"),
                    PlotToFileOverwrite = (bool?)element.Attribute("Overwrite") == true
                },
                Scale = Number((string)element.Attribute("Scale")) is double denominator ? new Scale(1, denominator) : null,
                Rotation = double.Parse((string)element.Attribute("Rotation"), CultureInfo.InvariantCulture),
                Cover = Cover((string)element.Attribute("Cover"))
            }).ToList();
            foreach (var values in read)
            {
                PlotTemplate template = group.CreateTemplate(values.Name);
                template.PlotInfo = values.Info;
                template.PlotScale = values.Scale;
                template.Rotation = values.Rotation;
                template.PaperCover = values.Cover;
            }
            return true;
        }

        /// <summary>The polygon of the corners the text gives ("x y" pairs, separated by commas); null for no text.</summary>
        private static Polygon Cover(string text)
        {
            return string.IsNullOrEmpty(text) ? null : new Polygon(text.Split(',').Select(p => p.Split(' ')).Select(xy => new LinePoint(Number(xy[0]).Value, Number(xy[1]).Value)));
        }

        /// <summary>The number the text gives (invariant culture); null for no text.</summary>
        private static double? Number(string text)
        {
            return string.IsNullOrEmpty(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
