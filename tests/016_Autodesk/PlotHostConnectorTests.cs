/*
 * Checks the plot connector that a plot connection shares with AutoCAD: one connector per
 * connection, its plotter and style sheet lists, and the registry of plot drawings it opens. A
 * plot drawing opened for a plot can be found again both by that plot and by its AutoCAD document
 * until it is detached. Invalidating the connection disposes its drawings and retires the
 * connector, so a fresh connection made by the factory gets a different one.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.Plot
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, never in parallel with each other.
    /// </summary>
    [Collection("Framework start")]
    public class PlotHostConnectorTests
    {
        [Fact]
        public void ConnectorOfADocumentListsThePlottersStyleSheetsAndWatchesItsPlotDrawings()
        {
            using (var fixture = new PlotFixture())
            {
                PltAutoCadConnector connector = PltAutoCadConnector.GetCurrent(fixture.PlotConnection);
                // A second lookup for the same connection returns the very same connector object,
                // not a new one.
                Assert.Same(connector, PltAutoCadConnector.GetCurrent(fixture.PlotConnection));

                // With true the list starts with the none plotter, and no later entry is another
                // none plotter.
                PltPlotter[] plotters = connector.GetPlotters(true).ToArray();
                Assert.True(plotters[0].IsNonePlotter);
                Assert.False(plotters.Skip(1).Any(p => p.IsNonePlotter));
                PltPlotter pdf = connector.GetPlotter(PlotFixture.PdfPlotter, false);
                Assert.True(pdf.SupportsPlotToFile);
                Assert.False(pdf.SupportsPlotToPaper);
                Assert.Equal("monochrome.ctb", connector.GetStyleSheet("monochrome.ctb", true).Name);

                PlotInstance plot = fixture.NewPlot("Sheet 3");
                PltPlotDwg plotDwg = connector.OpenNewPlotDwg(plot);
                Assert.Same(plotDwg, connector.GetPlotDwg(plot));
                Assert.Same(plotDwg, connector.GetPlotDwg(plotDwg.AcadDocument));
                // TILEMODE 0 switches the drawing to paper space, so model space reads as inactive
                // until SetModelSpaceActive switches back.
                connector.SetVariable(plotDwg.AcadDocument, "TILEMODE", 0);
                Assert.False(connector.ModelSpaceActive);
                connector.SetModelSpaceActive();
                Assert.True(connector.ModelSpaceActive);

                Assert.True(connector.DetachPlotDwg(plotDwg));
                Assert.Null(connector.GetPlotDwg(plot));
            }
        }

        [Fact]
        public void InvalidatedConnectionDisposesItsDrawingsAndGetsANewConnector()
        {
            using (var fixture = new PlotFixture())
            {
                PltAutoCadConnector connector = PltAutoCadConnector.GetCurrent(fixture.PlotConnection);
                PltPlotDwg plotDwg = connector.OpenNewPlotDwg(fixture.NewPlot("Sheet 4"));

                fixture.PlotConnection.Invalidate();

                Assert.True(plotDwg.IsDisposed);
                // Once invalidated, the connection no longer yields a connector; the lookup throws
                // an ArgumentException instead.
                Assert.Throws<ArgumentException>(() => PltAutoCadConnector.GetCurrent(fixture.PlotConnection));
                var renewed = (PlotConnection)PlotConnectionFactory.Instance.CreateConnection(fixture.Application, fixture.Document.Connection);
                Assert.NotSame(connector, PltAutoCadConnector.GetCurrent(renewed));
            }
        }
    }
}
