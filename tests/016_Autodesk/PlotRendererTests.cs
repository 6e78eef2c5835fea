/*
 * Checks how a plot is rendered into an AutoCAD drawing: the layout on the plot's plotter and
 * paper, the title block variables, the viewport twist that follows rotations given in gon, and
 * how each plot map is placed. A map whose display model is in the document's coordinate system is
 * drawn as a map in a locked viewport. A map in another system is inserted as a block named after
 * its feature and tagged with XData. Angles are set in gon and read back from viewports in
 * radians.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Graphic;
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
                plot.Rotation = 100;
                PltPlotDwg plotDwg = PlotFixture.Render(plot);

                PltPlotLayout layout = plotDwg.GetPlotLayout(false, null);
                Assert.NotNull(layout);
                // Rendering publishes the plot's name to the title block variables of the
                // document's connection under PLOT_NAME.
                Assert.Equal("Sheet 1", PlotTBVariableHelper.GetTbVariables(fixture.Document.Connection)["PLOT_NAME"]);
                // The plot's quarter turn (100 gon) turns the view of its paper by a quarter turn.
                using (Transaction tr = plotDwg.AcadDocument.Database.TransactionManager.StartTransaction())
                {
                    // The 9 is the number of decimal places compared, because π/2 is not exact as
                    // a double.
                    Assert.Equal(System.Math.PI / 2, ((Viewport)tr.GetObject(Assert.Single(layout.Viewports).ViewportObjectId, OpenMode.ForRead)).TwistAngle, 9);
                    tr.Commit();
                }
            }
        }
    
        /// <summary>
        /// Minimal coordinate system description that carries only a WKT string and reports no
        /// system code.
        /// </summary>
        private sealed class CsDescription : ICsDescription
        {
            public string Wkt { get; set; }

            public int Id { get; set; }

            public string GetCoordinateSystemCode() => null;
        }

        [Fact]
        public void MapsInTheDocumentsSystemAreDrawnAsMapsOthersAreInsertedAsTaggedBlocks()
        {
            using (var fixture = new PlotFixture())
            {
                // With the document's system set from this WKT, the cover model saved in UTM84-32N
                // matches it and the overview saved in LL84 does not.
                fixture.Document.Connection.DefaultCoordinateSystem = new CsDescription { Wkt = "PROJCS[\"UTM84-32N\",GEOGCS[\"WGS 84\"]]" };
                string coverMapName = fixture.SaveDisplayModel("/Cover.tbdm", "UTM84-32N");
                string overviewMapName = fixture.SaveDisplayModel("/Overview.tbdm", "LL84");
                PlotMap cover = fixture.Template.AddMap(0);
                cover.PlotCapture = GeomUtils.BuildPolygon(new Point(1000, 2000), 105, 148.5);
                cover.WorldCapture = new Point(1000, 2000);
                cover.PlotMapScale = new Scale(1, 500);
                cover.Orientation = 100;
                cover.DisplayModel = new PlotDisplayModelInfo("/Cover.tbdm", coverMapName);
                PlotMap overview = fixture.Template.AddMap(1);
                overview.PlotCapture = GeomUtils.BuildPolygon(new Point(1010, 2010), 20, 20);
                // In LL84 the world capture (7, 47) is longitude and latitude, not coordinates of
                // the document's system.
                overview.WorldCapture = new Point(7, 47);
                overview.PlotMapScale = new Scale(1, 5000);
                overview.DisplayModel = new PlotDisplayModelInfo("/Overview.tbdm", overviewMapName);
                PlotInstance plot = fixture.NewPlot("Sheet 2");
                // The plot's copy of the overview is picked by DrawIndex 1, the number it was
                // added to the template with.
                IPlotMap plotOverview = plot.Maps.Single(m => m.DrawIndex == 1);

                PltPlotDwg plotDwg = PlotFixture.Render(plot);

                Database drawing = plotDwg.AcadDocument.Database;
                using (Transaction tr = drawing.TransactionManager.StartTransaction())
                {
                    var blocks = (BlockTable)tr.GetObject(drawing.BlockTableId, OpenMode.ForRead);
                    // The block for a map captured in a foreign system is named PLT_MAP_ followed
                    // by the FID of the plot's map feature.
                    string blockName = "PLT_MAP_" + plotOverview.Feature.FID;
                    Assert.True(blocks.Has(blockName));
                    var block = (BlockTableRecord)tr.GetObject(blocks[blockName], OpenMode.ForRead);
                    long mapFid = 0;
                    // The block definition stores the map's FID in its XData, which ties the block
                    // back to its map.
                    Assert.True(new PltXDataReader(block).TryGetLong("JALRANIX_TOPOBASE_PLOT_BLOCK_MAP_FID", ref mapFid));
                    Assert.Equal(plotOverview.Feature.FID, mapFid);
                    // Only the first direct reference to the block is checked; it carries the
                    // reference type in its own XData.
                    var reference = (BlockReference)tr.GetObject(block.GetBlockReferenceIds(true, false)[0], OpenMode.ForRead);
                    long referenceType = 0;
                    Assert.True(new PltXDataReader(reference).TryGetLong("ADSK_TOPOBASE_PLOT_BLOCK_REFERENCE_TYPE", ref referenceType));
                    Assert.Equal((long)PltBlockReferenceType.DimDXFView, referenceType);
                    tr.Commit();
                }
                // The layout's viewports show the plot (through its cover map, drawn as a map) and the cover map.
                List<PltPlotViewport> viewports = plotDwg.GetPlotLayout(false, null).Viewports.ToList();
                // The overview, inserted as a block, adds no viewport of its own, which leaves
                // two.
                Assert.Equal(2, viewports.Count);
                // The AutoCAD Map map tied to the first viewport holds a ROAD layer.
                AcMapMap shown = Autodesk.Gis.Map.Platform.Internal.AcMapMapViewport.GetInstance(viewports[0].ViewportObjectId).AssociatedMap;
                Assert.Contains("ROAD", shown.GetLayers().Select(l => l.Name));
                Assert.True(viewports.All(v => v.Locked));
                // The cover map's quarter turn (100 gon) turns its view by a quarter turn.
                using (Transaction tr = drawing.TransactionManager.StartTransaction())
                {
                    // Any single viewport whose twist lies within 1e-9 of π/2 satisfies this, so
                    // the order of the viewports does not matter here.
                    Assert.Contains(viewports, v => System.Math.Abs(((Viewport)tr.GetObject(v.ViewportObjectId, OpenMode.ForRead)).TwistAngle - System.Math.PI / 2) < 1e-9);
                    tr.Commit();
                }
            }
        }
    }
}
