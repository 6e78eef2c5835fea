/*
 * Tests the add data target plug-in and its helpers against a water model fixture. Most tests map
 * the fixture's source pipes into the model with MappedSource. They then call PreExchange,
 * Exchange and PostExchange on the manager, in that order. Finally they check what the plug-in did
 * around the write: the map's draw burst count, the map view, the graphics generation command left
 * queued for the CAD host (read back by RunQueuedHostInput), or the topology checker fly-in. The
 * remaining tests cover the map commands' error reporting through a subclass, the File menu entry
 * per product, the preview statistics, and the filter editor's expression context.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;
using Autodesk.Gis.UI.ExpressionEditor;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Exchange.AddData;
using Autodesk.Map.IM.Exchange.AddData.UI;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.TopologyExplorer;
using OSGeo.FDO.Expression;
using Xunit;
using Host = CadHost.Host;
using ModelingConnection = Autodesk.Gis.Map.Platform.ModelingService.IConnection;

namespace Tests.AddDataUI
{
    /// <summary>
    /// The add data parts that run here (WPF does not: the dialog, the mapping and login windows, and the source plug-ins,
    /// whose base holds a WPF button, are followed through the code only).
    /// </summary>
    [Collection("Framework start")]
    public class AddDataTests
    {
        /// <summary>The service pipes of the source into the model's pipes: the material through a value table, the kind as the model name.</summary>
        private static GisFileSource MappedSource(WaterFixture water, bool withGeometry = true)
        {
            GisFileSource source = water.OpenSource();
            // Only source features whose KIND is Service pass the filter; the preview test counts
            // two of them.
            var pipes = new MappingClass("PIPE", "PIPE") { Filter = OSGeo.FDO.Filter.Filter.Parse("KIND = 'Service'") };
            // RangeTable turns the text codes into the model's numbers: ST becomes 1 and PE
            // becomes 2.
            pipes.MappingProperties.Add(new MappingProperty("MATERIAL", "MATERIAL") { Expression = Expression.Parse("RangeTable(MATERIAL, 'ST', 1, 'PE', 2)") });
            // The kind text itself is written into MODEL_NAME, so every written pipe reads
            // Service.
            pipes.MappingProperties.Add(new MappingProperty("KIND", "MODEL_NAME"));
            // Leaving the geometry out writes pipes without one, which the validated exchange then
            // reports as errors.
            if (withGeometry)
                pipes.MappingProperties.Add(new MappingProperty("GEOM", "GEOM"));
            // The target schema name must match the schema the target offers, the model enabled
            // schema read in the first test.
            source.SchemaMapping = new MappingSchema("Default", "IndustryModelSchema");
            source.SchemaMapping.MappingClasses.Add(pipes);
            return source;
        }

        /// <summary>
        /// Runs the CAD host on empty input while its output goes to a string, so the text shows
        /// what it ran from what was already queued. The console writer is put back in the finally
        /// block even if Run throws.
        /// </summary>
        private static string RunQueuedHostInput()
        {
            TextWriter console = Host.Out;
            var output = new StringWriter();
            Host.Out = output;
            try
            {
                Host.Run(new StringReader(string.Empty));
            }
            finally
            {
                Host.Out = console;
            }
            return output.ToString();
        }

        [Fact]
        public void TargetPlugInWritesTheExchangeIntoTheModelAndHandsAnUnconnectedMapToGraphicsGeneration()
        {
            using (var water = new WaterFixture())
            {
                var plugIn = new TopobaseTargetPlugin();
                IAddDataTarget target = plugIn.CreateTarget();

                // The target offers the model enabled schema of the document, read through its connection.
                var schema = ((ModelingConnection)target.Connection).SchemaCollection["IndustryModelSchema"];
                // The classes come in the schema's order, and the material domain lists the value
                // table's texts.
                Assert.Equal(new[] { "PIPE", "VALVE", "OWNER" }, Enumerable.Range(0, schema.ClassCollection.Count).Select(i => schema.ClassCollection[i].Name));
                Assert.Equal("Pipes", schema.ClassCollection["PIPE"].Description);
                Assert.Equal(new[] { "Steel", "Plastic" }, target.GetAttributeValueDomain("PIPE", "MATERIAL").Entries.Select(e => e.Value));

                var manager = new AddDataManager(new[] { MappedSource(water) }, target);
                // PreExchange opens one draw burst on the map, and PostExchange closes it again.
                plugIn.PreExchange(manager);
                Assert.Equal(1, water.Document.Map.DrawBurstCount);
                manager.Exchange();
                plugIn.PostExchange(manager);

                Assert.Equal(0, water.Document.Map.DrawBurstCount);
                // Two pipes stand in the model before the exchange (see the test that writes
                // nothing). The third and fourth rows are the written service pipes, both PE and
                // so 2.
                Assert.Equal(new object[] { 1L, 2L, 2L, 2L }, water.Column("PIPE", "MATERIAL"));
                Assert.Equal(new object[] { "Main", "Service", "Service", "Service" }, water.Column("PIPE", "MODEL_NAME"));
                Assert.Equal("LINESTRING (130 215, 131 240)", water.Column("PIPE", "GEOM").Last());
                Assert.Equal(0, target.InsertedFeatureCount);
                // With the map not connected, graphics generation is left to the host as a queued
                // command.
                Assert.Contains("Command: _TBGENERATEGRAPHIC", RunQueuedHostInput());
            }
        }

        [Fact]
        public void ConnectedMapIsRefreshedByTheGraphicsGeneratorAndZoomedToTheWrittenFeatures()
        {
            // The product is set before the fixture starts. The fixture gets the graphics
            // generator assembly, whose service the next line checks.
            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            using (var water = new WaterFixture(typeof(GraphicGeneratorPlugIn).Assembly))
            {
                Assert.NotNull(water.Application.Services.GetService<IGraphicsGenerator>());
                water.Document.Map.Connected = true;
                var plugIn = new TopobaseTargetPlugin();
                var manager = new AddDataManager(new[] { MappedSource(water) }, plugIn.CreateTarget());

                plugIn.PreExchange(manager);
                manager.Exchange();
                plugIn.PostExchange(manager);

                Autodesk.Map.IM.Graphic.BoundingCube view = water.Document.Map.View;
                // The view is zoomed to the written features' extent, from 110, 215 to 131, 240;
                // the last written pipe ends at 131 240.
                Assert.Equal(new[] { 110.0, 215.0, 131.0, 240.0 }, new[] { view.MinX, view.MinY, view.MaxX, view.MaxY });
                // The generator refreshes the connected map itself, so no command is left queued.
                Assert.DoesNotContain("_TBGENERATEGRAPHIC", RunQueuedHostInput());
            }
        }

        [Fact]
        public void EditSetModeRedrawsTheConnectedMapAndLeavesNoHandlerOnTheGraphicsGenerator()
        {
            // The embedded application takes its plug-ins from StartSettings. The setting is
            // therefore swapped for the graphics generator's assembly, and restored in finally for
            // the other tests.
            string plugIns = StartSettings.PlugIns;
            StartSettings.PlugIns = typeof(GraphicGeneratorPlugIn).Assembly.Location;
            try
            {
                using (var water = new WaterFixture(() => new EmbeddedApplication("Water", false)))
                {
                    // Stored in the database, this setting puts the document into edit set mode.
                    water.Document.Settings.Write("EditSetModeAndOfflineEditing", "EditSetModeAndOfflineEditingIsInEditSetMode", Autodesk.Map.IM.Settings.Dependency.Database, true);
                    water.Document.Map.Connected = true;
                    var generator = (GraphicsGenerator)water.Application.Services.GetService<IGraphicsGenerator>();
                    var application = (EmbeddedApplication)water.Application;
                    // The default display model below is built from the workspace this call opens.
                    application.OpenIDMWorkspace();
                    generator.DisplayModel = Autodesk.Map.IM.Display.DisplayModelManagement.DefaultDisplayModelCreator.Create(generator.Settings, application.Workspace);
                    var plugIn = new TopobaseTargetPlugin();
                    var manager = new AddDataManager(new[] { MappedSource(water) }, plugIn.CreateTarget());
                    plugIn.PreExchange(manager);
                    // In edit set mode, PreExchange opens no draw burst, unlike the unconnected
                    // case.
                    Assert.Equal(0, water.Document.Map.DrawBurstCount);
                    manager.Exchange();
                    plugIn.PostExchange(manager);

                    Autodesk.Map.IM.Graphic.BoundingCube view = water.Document.Map.View;
                    Assert.Equal(new[] { 110.0, 215.0, 131.0, 240.0 }, new[] { view.MinX, view.MinY, view.MaxX, view.MaxY });
                    // The layer handler of the redraw's progress is gone from the generator.
                    Assert.Null(typeof(GraphicsGenerator).GetField("LayerGenerating", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(generator));
                }
            }
            finally
            {
                StartSettings.PlugIns = plugIns;
            }
        }

        [Fact]
        public void ConnectedMapWithoutGraphicsGeneratorFailsAfterTheDrawBurstEnded()
        {
            using (var water = new WaterFixture())
            {
                water.Document.Map.Connected = true;
                var plugIn = new TopobaseTargetPlugin();
                var manager = new AddDataManager(new[] { MappedSource(water) }, plugIn.CreateTarget());
                plugIn.PreExchange(manager);
                manager.Exchange();

                // PostExchange throws because the connected map has no graphics generator. The
                // burst count is already back to 0, so the burst ends before the failure.
                Assert.Throws<InvalidOperationException>(() => plugIn.PostExchange(manager));
                Assert.Equal(0, water.Document.Map.DrawBurstCount);
            }
        }

        [Fact]
        public void TopologyErrorsOfAValidatedExchangeAreShownInTheCheckerFlyIn()
        {
            using (var water = new WaterFixture())
            {
                var plugIn = new TopobaseTargetPlugin();
                // Validation is on and the written pipes carry no geometry. As a result, features
                // 3 and 4 come back as errors of the Pipes topology.
                var manager = new AddDataManager(new[] { MappedSource(water, withGeometry: false) }, plugIn.CreateTarget()) { ValidateExchange = true };

                plugIn.PreExchange(manager);
                manager.Exchange();
                plugIn.PostExchange(manager);

                TopologyCheckerFlyIn flyIn;
                Assert.True(TopologyCheckerFlyIn.TryGetFlyIn(water.Document, out flyIn));
                Assert.True(flyIn.IsShown);
                Autodesk.Map.IM.TopologyExplorer.Util.TopologyCheckerData errors = Assert.Single(flyIn.Data);
                Assert.Equal("Pipes", errors.TopologyName);
                Assert.Equal(new long[] { 3, 4 }, errors.Fids);
            }
        }

        [Fact]
        public void AnExchangeWritingNothingLeavesTheMapAlone()
        {
            using (var water = new WaterFixture())
            {
                GisFileSource source = MappedSource(water);
                // No source pipe has this kind, so the exchange writes nothing: the two pipes stay
                // and no graphics command is queued.
                source.SchemaMapping.MappingClasses[0].Filter = OSGeo.FDO.Filter.Filter.Parse("KIND = 'Hydrant'");
                var plugIn = new TopobaseTargetPlugin();
                var manager = new AddDataManager(new[] { source }, plugIn.CreateTarget());

                plugIn.PreExchange(manager);
                manager.Exchange();
                plugIn.PostExchange(manager);

                Assert.Equal(2, water.Column("PIPE", "FID").Count);
                Assert.DoesNotContain("_TBGENERATEGRAPHIC", RunQueuedHostInput());
            }
        }

        /// <summary>
        /// Derives from the map commands to reach UnhandledException. Its constructor registers the
        /// document with the plug-in manager and hands in a new target plug-in.
        /// </summary>
        private sealed class Commands : MapCommands
        {
            public Commands(Document document)
                : base(document, PluginManager.RegisterDocument(document), new TopobaseTargetPlugin())
            {
            }

            /// <summary>
            /// Returns whether the handler marked the exception as handled.
            /// </summary>
            public bool Report(Exception exception)
            {
                var args = new Autodesk.Map.IM.CommandRegistry.API.UnhandledExceptionEventArgs(exception, Document);
                UnhandledException(args);
                return args.Handled;
            }
        }

        [Fact]
        public void ConvertCommandShowsTheErrorsOfAddingDataAndLeavesOthersToTheCaller()
        {
            using (var water = new WaterFixture())
            {
                var commands = new Commands(water.Document);
                // Registering the map commands makes the add data command executable for the
                // document; they are unregistered at the end of the test.
                commands.RegisterMapCommands();
                Assert.True(water.Application.Services.GetService<Autodesk.Map.IM.CommandRegistry.API.ICommandRegistry>()
                    .CreateCommandExecutable(MapCommands.MapCommandAddData, water.Document.Name, out _));

                // The message boxes shown, each counted once however many idle events come before it closes.
                var boxes = new HashSet<System.Windows.Forms.Form>();
                EventHandler idle = (s, e) =>
                {
                    // Takes the last modal form open. Add returns false for a form already seen,
                    // so Close is not called on it a second time.
                    System.Windows.Forms.Form box = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                    if (box != null && boxes.Add(box))
                        box.Close();
                };
                System.Windows.Forms.Application.Idle += idle;
                try
                {
                    // An add data error is shown in a box and marked as handled.
                    Assert.True(commands.Report(new AddDataException("The source is gone.")));
                    Assert.Single(boxes);
                    // Any other exception is left unhandled and shows no further box.
                    Assert.False(commands.Report(new InvalidOperationException("Something else")));
                    Assert.Single(boxes);
                }
                finally
                {
                    System.Windows.Forms.Application.Idle -= idle;
                }
                commands.UnRegisterMapCommands();
            }
        }

        [Fact]
        public void FileMenuGetsTheConvertEntryInTheDesktopProductsOnly()
        {
            // The running product is process-wide, so it is restored in finally.
            Product running = ProductInfo.CurrentlyRunning;
            try
            {
                ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
                var desktop = new Menus();
                // Each menu set is filled by a new plug-in while its own product is the running
                // one.
                new Autodesk.Map.IM.Exchange.AddData.UI.DocumentPlugIn().OnInitMenus(null, new MenusEventArgs(desktop));
                ProductInfo.SetCurrentlyRunningProduct(Product.AutocadMapCore);
                var core = new Menus();
                new Autodesk.Map.IM.Exchange.AddData.UI.DocumentPlugIn().OnInitMenus(null, new MenusEventArgs(core));

                Assert.Equal(new[] { "Convert to Industry Model..." }, File(desktop).Select(i => i.Text));
                // Under the core product, the File menu stays empty.
                Assert.Empty(File(core));
            }
            finally
            {
                ProductInfo.SetCurrentlyRunningProduct(running);
            }
        }

        /// <summary>
        /// The File items of the desktop layout menu.
        /// </summary>
        private static MenuItemCollection File(Menus menus)
        {
            return menus.Item(DocumentContextMenuType.DesktopLayout).MenuItems.Item(NamedMenuItemType.File).MenuItems;
        }

        [Fact]
        public void ExtractPreviewCountsTheFilteredFeaturesPerTargetClassAndLeavesUnknownCountsOutOfTheTotal()
        {
            using (var water = new WaterFixture())
            {
                GisFileSource source = MappedSource(water);
                // WELL is mapped to VALVE without a filter. Its count shows as Unknown, and the
                // total sums only the two known pipes.
                source.SchemaMapping.MappingClasses.Add(new MappingClass("WELL", "VALVE"));
                var statistics = new StatisticsContext(new[] { source }, water.Document.Connection, null);

                statistics.AssemblyStatistics();

                Assert.Equal(new[] { "Pipes: 2", "Valves: Unknown" },
                    statistics.FeatureClasses.FeatureCountByFeatureClass.Select(c => c.TargetFeatureClassDisplayName + ": " + c.CountToBeDisplayed));
                Assert.Equal("Total: 2 features", statistics.FeatureClasses.Summary);
            }
        }

        [Fact]
        public void FilterEditorListsTheDistinctValuesLikeTheTypedTextAndChecksFilters()
        {
            using (var water = new WaterFixture())
            {
                // The context reads the source through a new open source connection, for the PIPE
                // class of the Default schema.
                var context = new ExpressionEditorContext("Default:PIPE", water.OpenSource().CreateOpenSourceConnection());

                // These are the distinct MATERIAL values in the order read. The last argument
                // narrows them with a LIKE pattern, so 'P%' keeps only PE.
                Assert.Equal(new object[] { "ST", "PE" }, Values(context.GetValues(string.Empty, "Default:PIPE", "MATERIAL", null)));
                Assert.Equal(new object[] { "PE" }, Values(context.GetValues(string.Empty, "Default:PIPE", "MATERIAL", "'P%'")));
                // Asking for DIAMETER gives null instead of a reader.
                Assert.Null(context.GetValues(string.Empty, "Default:PIPE", "DIAMETER", null));
                // From here, only logical expressions count as valid: a full comparison passes,
                // and a comparison cut off after = is an error.
                context.ExpectedResultType = ExpectedResultType.LogicalOnly;
                Assert.Equal(ValidateReturnType.Success, context.ValidateExpression("KIND = 'Main' AND MATERIAL LIKE 'S%'").State);
                Assert.Equal(ValidateReturnType.Error, context.ValidateExpression("KIND = ").State);
            }
        }

        /// <summary>
        /// Collects each value the reader gives until ReadNext returns false, then closes the
        /// reader.
        /// </summary>
        private static object[] Values(ISimpleDataReader reader)
        {
            var values = new System.Collections.Generic.List<object>();
            while (reader.ReadNext())
                values.Add(reader.ReadValue());
            reader.Close();
            return values.ToArray();
        }
    }
}
