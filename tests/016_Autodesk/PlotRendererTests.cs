using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;
using Xunit;

namespace Tests.Plot
{
    [Collection("Framework start")]
    public class PlotRendererTests
    {
        [Fact]
        public void RenderMakesTheLayoutOfThePlotOnItsPlotterAndPaperWithTheTitleBlockVariables()
        {
            using (var fixture = new PlotFixture())
            {
                PlotInstance plot = fixture.NewPlot("Sheet 1");
                PltPlotDwg plotDwg;
                using (var renderer = new PltPlotRenderer(plot))
                {
                    renderer.ShowProgressBar = false;
                    renderer.Render();
                    plotDwg = renderer.PlotDwg;
                }

                PltPlotLayout layout = plotDwg.GetPlotLayout(false, null);
                Assert.NotNull(layout);
                Assert.Equal("Sheet 1", PlotTBVariableHelper.GetTbVariables(fixture.Document.Connection)["PLOT_NAME"]);
                Assert.Single(layout.Viewports);
            }
        }
    }
}
