/*
 * Checks paper choice, the paper reset of a layout and plotting to file for plot drawings rendered
 * through the shared fixture. GetPaper picks a paper from width, height and a tolerance in
 * millimetres. ResetPaper writes rotation, plot origin and media onto the AutoCAD layout.
 * SendToPlotter writes the output file and obeys the plot's overwrite flag.
 */
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;
using Xunit;

namespace Tests.Plot
{
    [Collection("Framework start")]
    public class PlotLayoutTests
    {
        [Fact]
        public void PlotterGivesTheFirstPaperWithinTheToleranceAndSkipsPapersInPixels()
        {
            using (var fixture = new PlotFixture())
            {
                PltAutoCadConnector connector = PltAutoCadConnector.GetCurrent(fixture.PlotConnection);
                PltPlotter pdf = connector.GetPlotter(PlotFixture.PdfPlotter, true);

                // 211 × 296 is 1 off each side of A4's 210 × 297, so it matches with tolerance 1.5
                // but not with 0.5 two lines below.
                Assert.Equal(PlotFixture.A4, pdf.GetPaper(211, 296, 1.5).PaperName);
                // 8.50 × 11.00 inches is 215.9 × 279.4 mm, within 1 of 216 × 279 on both sides.
                Assert.Equal("ANSI_full_bleed_A_(8.50_x_11.00_Inches)", pdf.GetPaper(216, 279, 1).PaperName);
                Assert.Null(pdf.GetPaper(211, 296, 0.5));
                // This raster plotter's papers are sized in pixels and are skipped, so even 640 ×
                // 480 finds no paper.
                Assert.Null(connector.GetPlotter("PublishToWeb PNG.pc3", false).GetPaper(640, 480, 1));
            }
        }

        [Fact]
        public void ResetPaperTakesThePaperStoredWithTheLayoutTurnsALandscapePlotOnUprightPaperAndTakesTheMargins()
        {
            using (var fixture = new PlotFixture())
            {
                PlotInstance plot = fixture.NewPlot("Sheet 5");
                ((PlotOutputInfo)plot.PlotInfo).IsLandscape = true;
                ((PlotOutputInfo)plot.PlotInfo).PlotMarginOffsetX = 5;
                PltPlotDwg plotDwg = PlotFixture.Render(plot);

                // The paper stored with the layout wins over the plot's own.
                PltPaper a3 = PltAutoCadConnector.GetCurrent(fixture.PlotConnection).GetPlotter(PlotFixture.PdfPlotter, false).GetPaper(297, 420, 0);
                PltPlotLayout layout = plotDwg.GetPlotLayout(false, a3);
                // No paper is passed, so the A3 stored with the layout is used; 3 becomes the Y
                // origin, while X comes from the plot's margin offset of 5.
                layout.ResetPaper(null, 3);

                using (var transaction = plotDwg.AcadDocument.TransactionManager.StartTransaction())
                {
                    Layout acadLayout = new PltDwgInspector(plotDwg.AcadDocument).GetLayout();
                    // A landscape plot on upright A3, 297 wide and 420 high, has to be turned by
                    // 90 degrees.
                    Assert.Equal(PlotRotation.Degrees090, acadLayout.PlotRotation);
                    Assert.Equal(5, acadLayout.PlotOrigin.X);
                    Assert.Equal(3, acadLayout.PlotOrigin.Y);
                    Assert.Equal(a3.PaperName, acadLayout.CanonicalMediaName);
                    transaction.Commit();
                }
            }
        }

        [Fact]
        public void SendToPlotterWritesThePlotFileWithTheDevicesExtensionAndKeepsAnExistingOne()
        {
            using (var fixture = new PlotFixture())
            {
                PlotInstance plot = fixture.NewPlot("Sheet 6");
                PltPlotLayout layout = PlotFixture.Render(plot).GetPlotLayout(false, null);

                Assert.True(layout.SendToPlotter(false, 1));
                // The output lands in the fixture folder as Sheet.pdf, taking its extension from
                // the PDF device.
                string sheet = File.ReadAllText(Path.Combine(fixture.Folder, "Sheet.pdf"));
                Assert.Contains("Device: " + PlotFixture.PdfPlotter, sheet);
                Assert.Contains("Viewport: ", sheet);

                ((PlotOutputInfo)plot.PlotInfo).PlotToFileOverwrite = false;
                // With overwrite turned off, the file left by the first send blocks the second
                // one.
                Assert.Throws<PlotOutputFileExistsException>(() => layout.SendToPlotter(false, 1));
            }
        }
    }
}
