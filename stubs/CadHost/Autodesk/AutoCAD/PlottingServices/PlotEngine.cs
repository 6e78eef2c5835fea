// Stand-in for the CAD host's plot engine (the renderer is not here): a sheet is described in plain text, written to the plot file or kept in the factory's plotted sheets.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotEngine : DisposableWrapper
    {
        private StringBuilder sheet;
        private string documentName;
        private int copies;
        private bool toFile;
        private string fileName;

        internal PlotEngine()
        {
        }

        public void BeginPlot(object plotProgress, object parameters)
        {
            if (PlotFactory.ProcessPlotState != ProcessPlotState.NotPlotting)
                throw new Runtime.Exception(ErrorStatus.NotApplicable, "Another plot runs");
            PlotFactory.ProcessPlotState = ProcessPlotState.ForegroundPlotting;
        }

        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            if (plotToFile && string.IsNullOrEmpty(fileName))
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "No plot file name");
            this.documentName = documentName;
            this.copies = copies;
            toFile = plotToFile;
            this.fileName = fileName;
        }

        /// <summary>Describes the page's layout: device, medium, rotation and the viewports on it (the model's view centre and height shown: place and scale).</summary>
        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters)
        {
            var layout = (Layout)plotInfo.Layout.GetObject(OpenMode.ForRead);
            sheet = new StringBuilder();
            sheet.AppendLine("Drawing: " + documentName);
            sheet.AppendLine("Layout: " + layout.LayoutName);
            sheet.AppendLine("Device: " + layout.PlotConfigurationName);
            sheet.AppendLine("Media: " + layout.CanonicalMediaName);
            sheet.AppendLine("Rotation: " + layout.PlotRotation);
            sheet.AppendLine("Copies: " + copies.ToString(CultureInfo.InvariantCulture));
            foreach (Viewport viewport in layout.GetViewports().Cast<ObjectId>().Select(id => (Viewport)id.GetObject(OpenMode.ForRead)).Where(v => v.Number > 1))
                sheet.AppendLine(string.Format(CultureInfo.InvariantCulture, "Viewport: {0} x {1} at {2},{3} showing {4},{5} height {6}", viewport.Width, viewport.Height, viewport.CenterPoint.X, viewport.CenterPoint.Y, viewport.ViewCenter.X, viewport.ViewCenter.Y, viewport.ViewHeight));
        }

        public void BeginGenerateGraphics(object parameters)
        {
        }

        public void EndGenerateGraphics(object parameters)
        {
        }

        public void EndPage(object parameters)
        {
        }

        /// <summary>Writes the sheet to the plot file, or keeps it as plotted to the device.</summary>
        public void EndDocument(object parameters)
        {
            if (sheet == null)
                return;
            if (toFile)
                File.WriteAllText(fileName, sheet.ToString());
            else
                PlotFactory.PlottedSheets.Add(sheet.ToString());
            sheet = null;
        }

        public void EndPlot(object parameters)
        {
            PlotFactory.ProcessPlotState = ProcessPlotState.NotPlotting;
        }

        public override void Dispose()
        {
            PlotFactory.ProcessPlotState = ProcessPlotState.NotPlotting;
            base.Dispose();
        }
    }
}
