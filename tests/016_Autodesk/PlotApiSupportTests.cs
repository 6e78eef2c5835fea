/*
 * Tests the plot API support types, each test inside its own PlotFixture. The tests join the
 * "Framework start" collection so they never run alongside other tests that share the started
 * framework's static state. They check that the exception handler turns plot and display model
 * errors into messages, and that rendering stops on cancellation or invalid plot data. They also
 * check that map block overrules decide where map blocks are drawn and that the inspector finds
 * the plot's items. Further tests cover unique block and layer names, progress bar clamping, and
 * the plot filter applied to a display model's layers.
 */
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.ImportExport.Exceptions;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.Plot
{
    [Collection("Framework start")]
    public class PlotApiSupportTests
    {
        [Fact]
        public void ExceptionHandlerTurnsPlotAndDisplayModelErrorsIntoMessages()
        {
            using (var fixture = new PlotFixture())
            {
                // Handle returns true and records a message for errors it recognizes. It returns
                // false for any other exception and records nothing.
                IExceptionHandler handler = PlotApiExceptionHandler.GetHandler(true);
                PlotMap map = fixture.Template.AddMap(1);

                Assert.True(handler.Handle(new PlotterNotFoundException("Big.pc3")));
                // Combined flags are listed in the message in the order geometry, scale.
                Assert.True(handler.Handle(new MapPlaceHolderInvalidException(map, InvalidMapPlaceHolderConfigType.Geometry | InvalidMapPlaceHolderConfigType.Scale)));
                // Loading a missing display model must throw a DisplayModelException or a
                // subclass, and that same exception is then handed to the handler.
                Assert.True(handler.Handle(Assert.ThrowsAny<DisplayModelException>(() =>
                    DisplayModelsRepositoryFactory.Create(fixture.Application.Services.GetService<ISettings>()).Load("/Missing.tbdm"))));
                Assert.False(handler.Handle(new InvalidOperationException()));

                // Only the three recognized errors appear in Errors; the InvalidOperationException
                // left no entry.
                Assert.Equal(new[]
                {
                    "The plotter 'Big.pc3' was not found.",
                    "The map place holder 1 of the plot 'A4 1:500' is invalid: geometry, scale.",
                    "The display model resource '/Missing.tbdm' does not exist."
                }, handler.Errors);
            }
        }

        [Fact]
        public void RenderingStopsWhenAHandlerCancelsItOrThePlotIsInvalid()
        {
            using (var fixture = new PlotFixture())
            {
                PltAutoCadConnector connector = PltAutoCadConnector.GetCurrent(fixture.PlotConnection);
                PlotRenderingEventHandler cancel = (sender, e) => e.Cancel = true;
                bool canceled = false;
                PlotRenderingCanceledEventHandler told = (sender, e) => canceled = true;
                connector.PlotRendering += cancel;
                connector.PlotRenderingCanceled += told;
                // The document count is saved so the test can check that a canceled render leaves
                // no new drawing open.
                int drawings = CadApplication.DocumentManager.Count;
                using (var renderer = new PltPlotRenderer(fixture.NewPlot("Sheet 7")))
                {
                    renderer.ShowProgressBar = false;
                    renderer.Render();
                    // A canceled render produces no plot drawing and raises PlotRenderingCanceled.
                    Assert.True(renderer.Canceled);
                    Assert.Null(renderer.PlotDwg);
                }
                Assert.True(canceled);
                Assert.Equal(drawings, CadApplication.DocumentManager.Count);
                // The cancel handler is removed so later renders on this connector go ahead.
                connector.PlotRendering -= cancel;

                PlotInstance coverless = fixture.NewPlot("Sheet 8");
                coverless.PaperCover = null;
                using (var renderer = new PltPlotRenderer(coverless))
                {
                    renderer.ShowProgressBar = false;
                    // A plot without a paper cover is rejected by Render with an exception naming
                    // the plot.
                    Assert.Equal("The plot 'Sheet 8' has no paper cover.", Assert.Throws<PlotDataInvalidException>(() => renderer.Render()).Message);
                }
            }
        }

        [Fact]
        public void MapBlocksOfAPlotAreDrawnOnlyWhereTheirOverrulesShowThemAndTheInspectorFindsThePlotsItems()
        {
            using (var fixture = new PlotFixture())
            {
                PlotMap overview = fixture.Template.AddMap(1);
                overview.PlotCapture = GeomUtils.BuildPolygon(new Point(1010, 2010), 20, 20);
                overview.WorldCapture = new Point(7, 47);
                overview.PlotMapScale = new Scale(1, 5000);
                // The display model is saved as a resource first, then referenced by path and the
                // saved result.
                overview.DisplayModel = new PlotDisplayModelInfo("/Overview.tbdm", fixture.SaveDisplayModel("/Overview.tbdm", "LL84"));
                PlotInstance plot = fixture.NewPlot("Sheet 9");
                PltPlotDwg plotDwg = PlotFixture.Render(plot);
                Database drawing = plotDwg.AcadDocument.Database;
                var inspector = new PltDwgInspector(plotDwg.AcadDocument);

                Xrecord record = null;
                // GetLayout returns the plot's layout and hands back its Xrecord through the ref
                // argument; the record's XData carries the plot feature's FID.
                Assert.NotNull(inspector.GetLayout(ref record));
                long fid = 0;
                Assert.True(new PltXDataReader(record).TryGetLong("ADSK_TOPOBASE_PLOT_FID", ref fid));
                Assert.Equal(plot.Feature.FID, fid);
                Assert.NotEmpty(inspector.GetPlotOwnedMaps());

                using (Transaction tr = drawing.TransactionManager.StartTransaction())
                {
                    var modelSpace = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(drawing), OpenMode.ForRead);
                    // Single requires the rendered model space to hold exactly one block
                    // reference, the map block.
                    BlockReference mapBlock = modelSpace.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().Single();
                    var plain = new BlockReference(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), mapBlock.BlockTableRecord);
                    // A second reference to the same block record that is not registered with the
                    // overrule, used as the control case.
                    modelSpace.AppendEntity(plain);

                    // The map block belongs to the paper space (no viewport shows its map): hidden in model space.
                    drawing.TileMode = true;
                    var modelView = new ViewportDraw(ObjectId.Null);
                    PltMapBlockOverrule.Instance.ViewportDraw(mapBlock, modelView);
                    PltMapBlockOverrule.Instance.ViewportDraw(plain, modelView);
                    // Of the two references only the plain one gets through the overrule in model
                    // space.
                    Assert.Equal(new Drawable[] { plain }, modelView.Drawn);
                    Assert.False(PltMapBlockOverrule.Instance.WorldDraw(mapBlock, new WorldDraw()));

                    // A controller of the other reference clears that reference's settings alone.
                    const BindingFlags inner = BindingFlags.Instance | BindingFlags.NonPublic;
                    // The descriptor constructors are not public, so they are invoked through
                    // reflection with non-public instance binding.
                    object block = Activator.CreateInstance(typeof(PltDisplayModelMapBlockDescriptor), inner, null, new object[] { mapBlock.BlockTableRecord, new ObjectIdCollection() }, null);
                    var plainOverlay = new PltMapBlockOverruleController(plotDwg.AcadDocument, (PltDisplayModelMapBlockRefDescriptor)Activator.CreateInstance(
                        typeof(PltDisplayModelMapBlockRefDescriptor), inner, null, new[] { block, plain.ObjectId, ObjectId.Null }, null));
                    // Associating the controller makes the overrule apply to the plain reference
                    // as well.
                    plainOverlay.AssociateWithModelSpace();
                    Assert.True(PltMapBlockOverrule.Instance.IsApplicable(plain));
                    plainOverlay.ClearOverrules();
                    Assert.False(PltMapBlockOverrule.Instance.IsApplicable(plain));
                    // Clearing through the plain reference's controller leaves the map block's
                    // overrule in place.
                    Assert.True(PltMapBlockOverrule.Instance.IsApplicable(mapBlock));

                    // The static form clears every overrule in the document, the map block's
                    // included.
                    PltMapBlockOverruleController.ClearOverrules(plotDwg.AcadDocument);
                    Assert.False(PltMapBlockOverrule.Instance.IsApplicable(mapBlock));
                    tr.Commit();
                }
            }
        }

        [Fact]
        public void UniqueNamesFollowTheirPatternAndAProgressBarKeepsItsPercentageInRange()
        {
            using (var fixture = new PlotFixture())
            {
                Database drawing = CadApplication.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = drawing.TransactionManager.StartTransaction())
                {
                    var blocks = (BlockTable)tr.GetObject(drawing.BlockTableId, OpenMode.ForWrite);
                    var layers = (LayerTable)tr.GetObject(drawing.LayerTableId, OpenMode.ForWrite);
                    foreach (string name in new[] { "B", "B_1" })
                        blocks.Add(new BlockTableRecord { Name = name });
                    foreach (string name in new[] { "L", "L_1" })
                        layers.Add(new LayerTableRecord { Name = name });

                    Assert.Equal("B_1_2", PltApiUtils.GetUniqueBlockName(drawing, "B"));
                    // With B and B_1 taken the block name becomes "B_1_2", while with L and L_1
                    // taken the layer name becomes "L_2".
                    Assert.Equal("L_2", PltApiUtils.GetUniqueLayerName(drawing, "L"));
                    // A wildcard character in the base name is rejected with ArgumentException.
                    Assert.Throws<ArgumentException>(() => PltApiUtils.GetUniqueLayerName(drawing, "L*"));
                    tr.Commit();
                }

                using (var progress = new PltProgressBar())
                {
                    progress.StatusMessage = "Rendering";
                    progress.ProgressPercentage = 150;
                    // The percentage is clamped to 0 to 100: 150 reads back as 100 and -5 as 0.
                    Assert.Equal(100, progress.ProgressPercentage);
                    Assert.Equal("Rendering", progress.StatusMessage);
                    progress.ProgressPercentage = -5;
                    Assert.Equal(0, progress.ProgressPercentage);
                    // Disposed here and again at the end of the block.
                    progress.Dispose();
                }
            }
        }
    
        [Fact]
        public void PlotFilterShowsThePlotsOwnFeaturesAndItsTopicFeaturesThroughTheirRelation()
        {
            using (var fixture = new PlotFixture())
            {
                // Relates PLT_PLOT.FID to SHEET_NOTE.FID_PLOT, the link the filter must follow to
                // reach the topic class.
                fixture.Document.Connection.Relations.Add(new Relation(1, "PLT_PLOT", "FID", "SHEET_NOTE", "FID_PLOT", "L"));
                IDisplayModel model = DefaultDisplayModelCreator.Create(fixture.Application.Services.GetService<ISettings>(), fixture.Application.Workspace);
                PlotInstance plot = fixture.NewPlot("Sheet 10");
                // The road layer's filter is saved first so the test can check that an unrelated
                // layer is left unchanged.
                string road = model.Maps[0].Layers.Single(l => l.FeatureClassName == "ROAD").Filter;

                PltApiUtils.ApplyPlotFilter(plot, model.Maps[0], null);

                string fid = plot.Feature.FID.ToString();
                // The plot class's own layer is filtered by FID_PARENT_PLOT against the plot's
                // FID.
                Assert.Equal("FID_PARENT_PLOT = " + fid, model.Maps[0].Layers.Single(l => l.FeatureClassName == "PLT_PLOT").Filter);
                // The related class is filtered on the relation's foreign key column, FID_PLOT,
                // with the same FID.
                Assert.Equal("FID_PLOT = " + fid, model.Maps[0].Layers.Single(l => l.FeatureClassName == "SHEET_NOTE").Filter);
                Assert.Equal(road, model.Maps[0].Layers.Single(l => l.FeatureClassName == "ROAD").Filter);
            }
        }
    }
}
