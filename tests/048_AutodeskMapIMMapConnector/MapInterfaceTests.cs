/*
 * Checks the map connector's services against AutoCAD drawings run by a host: each test builds a
 * NetFixture, takes a service from it, and queues typed replies with net.Answer before calling the
 * prompting method. Picks are answered with entity handles. A test adds a feature layer, takes the
 * entity for a FID from its FeatureEntities (index 1 gives FID 1), and writes that handle as an
 * input line. Output swaps the static Host.Out to capture command-line text. The class sits in the
 * xunit collection "Framework start", and parallel runs are disabled for the assembly, so these
 * tests never overlap.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Map.MapServices.MapDocumentService;
using Autodesk.Map.IM.Map.MapServices.MapEditorService;
using IMapDocument = Autodesk.Map.IM.Map.MapServices.MapDocumentService.IMapDocument;
using Autodesk.Map.IM.Map.MapServices.SelectionService;
using Autodesk.Map.IM.Map.PromptResults;
using Autodesk.Map.IM.MapConnector;
using Autodesk.Map.IM.MapConnector.MapEditorService;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Host = CadHost.Host;
using Window = Autodesk.AutoCAD.Windows.Window;

namespace Tests.MapConnector
{
    [Collection("Framework start")]
    public class MapInterfaceTests
    {
        /// <summary>Runs the action and returns what it wrote on the command line.</summary>
        private static string Output(Action action)
        {
            var output = new StringWriter();
            // Host.Out is static, so everything the host writes while the action runs lands in
            // this writer.
            Host.Out = output;
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that an action that throws does not leave later tests
                // writing into a dead capture.
                Host.Out = Console.Out;
            }
            return output.ToString();
        }

        [Fact]
        public void EditorServicePromptsOnTheActiveDrawing()
        {
            using (var net = new NetFixture())
            {
                IMapEditorService editor = net.Service<IMapEditorService>();
                Assert.IsType<AutoCADEditorService>(editor);
                // Two lines are queued: "2.5" answers the first GetNumber, and the empty line
                // answers the second, where an empty reply yields DefaultValue 7 with status OK.
                net.Answer("2.5\n\n");
                Assert.Equal(2.5, editor.GetNumber(new MapPromptDoubleOptions("Height")).Value);
                MapPromptDoubleResult byDefault = editor.GetNumber(new MapPromptDoubleOptions("Height") { DefaultValue = 7 });
                Assert.Equal(MapPromptStatus.OK, byDefault.Status);
                Assert.Equal(7.0, byDefault.Value);
                net.Answer("Main street\n");
                // AllowSpaces lets the reply keep its inner space, so the whole line "Main street"
                // is the value.
                Assert.Equal("Main street", editor.GetString(new MapPromptStringOptions("Name") { AllowSpaces = true }).Value);
                // All queued lines are used up by now, so this prompt gets no input and reports
                // Cancel with a null Value.
                MapPromptDoubleResult cancelled = editor.GetNumber(new MapPromptDoubleOptions("Height"));
                Assert.Equal(MapPromptStatus.Cancel, cancelled.Status);
                Assert.Null(cancelled.Value);
            }
        }

        [Fact]
        public void EditorServiceFindsLayersOfTheConnectionInTheDrawing()
        {
            using (var net = new NetFixture())
            {
                // A GraphicsGenerator is registered first; the check stays false until a layer of
                // this connection is added to the drawing.
                net.Application.Services.RegisterService(new GraphicsGenerator(net.Application));
                IMapEditorService editor = net.Service<IMapEditorService>();
                Assert.False(editor.HasTopobaseLayers(net.Connection));
                net.AddLayer("PIPE");
                Assert.True(editor.HasTopobaseLayers(net.Connection));
            }
        }

        [Fact]
        public void SelectionGivesThePickedFeature()
        {
            using (var net = new NetFixture())
            {
                // The layer draws the document's pipe 1; the line beside it shows no feature.
                ObjectId pipe = net.AddLayer("PIPE").FeatureEntities[1], plain = net.AddLine(1, 1, 2, 2);
                ISelectionService selection = net.Service<ISelectionService>();

                // A null prompt text is accepted; the reply is the handle of the entity drawn for
                // pipe FID 1.
                net.Answer(NetFixture.HandleOf(pipe) + "\n");
                MapPromptFeatureResult picked = selection.SelectFeature(null);
                Assert.Equal(MapPromptStatus.Success, picked.Status);
                Assert.Equal(1, picked.Feature.FID);
                Assert.Equal("PIPE", picked.Feature.FeatureClass.Name);
                Assert.Equal(-1, picked.PointIndex);

                // Only one line is queued: the first call reads the plain line's handle and gets
                // the status for an entity with no feature link; the second finds no input and
                // cancels.
                net.Answer(NetFixture.HandleOf(plain) + "\n");
                Assert.Equal(MapPromptStatus.VectorDataOnlyAvailableForFeatureDataLinks, selection.SelectFeature("Pick").Status);
                Assert.Equal(MapPromptStatus.Cancel, selection.SelectFeature("Pick").Status);
            }
        }

        [Fact]
        public void GeneratedGraphicsAnswerTheSelectionWithTheirFeatures()
        {
            using (var net = new NetFixture())
            {
                // The document connected as MAPDBCONNECT connects it, then its graphics generated into the drawing.
                GwsDataConnect.ConnectFeatureSource(net.Connection, true);
                var generator = new GraphicsGenerator(net.Application);
                net.Application.Services.RegisterService(generator);
                generator.DisplayModel = DefaultDisplayModelCreator.Create(generator.Settings, net.Application.Workspace);
                generator.ShowProgressBar = false;
                // Draws the first map of the default display model into the fixture's drawing.
                generator.DrawMapToDwg(generator.DisplayModel.Maps[0], net.Drawing);
                // Runs the host loop on empty input, with its text swallowed, before the layers
                // are read back from the drawing's map.
                Output(() => Host.Run(new StringReader(string.Empty)));
                AcMapLayer[] layers = AcMapMap.GetMap(net.Drawing.Database).GetLayers().OfType<AcMapLayer>().ToArray();
                // These are the entities of VALVE FID 2 and DUCT FID 3 on the generated layers.
                ObjectId valve = layers.Single(l => l.Name == "VALVE").FeatureEntities[2], duct = layers.Single(l => l.Name == "DUCT").FeatureEntities[3];
                ISelectionService selection = net.Service<ISelectionService>();

                // The first line answers SelectFeature. The second line holds two handles
                // separated by a space and answers SelectFeatures, which returns the features in
                // the order they were picked.
                net.Answer(NetFixture.HandleOf(valve) + "\n" + NetFixture.HandleOf(valve) + " " + NetFixture.HandleOf(duct) + "\n");
                MapPromptFeatureResult picked = selection.SelectFeature("Pick");
                Assert.Equal(MapPromptStatus.Success, picked.Status);
                Assert.Equal("VALVE 2", picked.Feature.FeatureClass.Name + " " + picked.Feature.FID);
                Assert.Equal(new[] { "VALVE 2", "DUCT 3" }, selection.SelectFeatures("Pick").Features.Select(f => f.FeatureClass.Name + " " + f.FID).ToArray());
            }
        }

        [Fact]
        public void SelectionThroughAViewGivesTheTableUnlessViewsAreAsked()
        {
            using (var net = new NetFixture())
            {
                ObjectId pipe = net.AddLayer("PIPE_VIEW").FeatureEntities[1], valve = net.AddLayer("VALVE").FeatureEntities[2];
                ISelectionService selection = net.Service<ISelectionService>();

                // One line for each of the two SelectFeature calls below, both picking the same
                // PIPE_VIEW entity.
                net.Answer(NetFixture.HandleOf(pipe) + "\n" + NetFixture.HandleOf(pipe) + "\n");
                // By default a feature picked through the view is reported with its table's class,
                // PIPE; passing true as the second argument keeps PIPE_VIEW.
                Assert.Equal("PIPE", selection.SelectFeature("Pick").Feature.FeatureClass.Name);
                Assert.Equal("PIPE_VIEW", selection.SelectFeature("Pick", true).Feature.FeatureClass.Name);

                // SelectFeatures applies the same mapping, so the view entity again comes back as
                // PIPE, after VALVE.
                net.Answer(NetFixture.HandleOf(valve) + " " + NetFixture.HandleOf(pipe) + "\n");
                MapPromptFeatureListResult both = selection.SelectFeatures("Pick");
                Assert.Equal(MapPromptStatus.Success, both.Status);
                Assert.Equal(new[] { "VALVE", "PIPE" }, both.Features.Select(f => f.FeatureClass.Name).ToArray());
            }
        }

        [Fact]
        public void NativeEntitiesAreDrawnPickedAndErased()
        {
            using (var net = new NetFixture())
            {
                MapInterface map = net.Application.MapInterface;
                Assert.Same(net.MapInterface, map);
                // An outer square and a hole: two boundaries and their hatch.
                long[] ids = net.MapInterface.DrawNativeEntityPolygon(new double[] { 0, 0, 10, 0, 10, 10, 0, 10, 0, 0, 2, 2, 4, 2, 4, 4, 2, 2 },
                    new short[] { 0, 0, 0, 0, 0, (short)Interpretations.FirstPointInPrimaryRingType, 0, 0, 0 }, 1, "ANSI31", 1, 1);
                // The returned longs are raw ObjectId pointers, which are turned back into
                // ObjectIds here.
                DBObject[] drawn = ids.Select(id => new ObjectId(new IntPtr(id)).GetObject(OpenMode.ForRead)).ToArray();
                // The ring-start flag at index 5 splits the nine points. Points 0–4 form the outer
                // ring, with 5 vertices including the repeated (0,0). Points 5–8, that is (2,2)
                // (4,2) (4,4) (2,2), form the hole with 4 vertices.
                Assert.Equal(new[] { 5, 4 }, drawn.OfType<Polyline>().Select(p => p.NumberOfVertices).ToArray());
                // The hatch follows the two boundaries, as the third id.
                var hatch = (Hatch)drawn[2];
                Assert.Equal("ANSI31", hatch.PatternName);
                Assert.Equal(HatchLoopTypes.External, hatch.LoopTypeAt(0));
                Assert.Equal(2, hatch.NumberOfLoops);

                // A ring start on the first point opens no empty boundary.
                long[] rings = net.MapInterface.DrawNativeEntityPolygon(new double[] { 0, 0, 10, 0, 10, 10, 0, 10, 0, 0, 2, 2, 4, 2, 4, 4, 2, 2 },
                    new short[] { (short)Interpretations.FirstPointInPrimaryRingType, 0, 0, 0, 0, (short)Interpretations.FirstPointInPrimaryRingType, 0, 0, 0 }, 1, "ANSI31", 1, 1);
                DBObject[] ringObjects = rings.Select(id => new ObjectId(new IntPtr(id)).GetObject(OpenMode.ForRead)).ToArray();
                // A flag on index 0 as well still yields the same two boundaries and a hatch with
                // two loops.
                Assert.Equal(new[] { 5, 4 }, ringObjects.OfType<Polyline>().Select(p => p.NumberOfVertices).ToArray());
                Assert.Equal(2, ((Hatch)ringObjects[2]).NumberOfLoops);

                ObjectId pipe = net.AddLayer("PIPE").FeatureEntities[1];
                net.Answer(NetFixture.HandleOf(pipe) + "\n");
                // The queued pipe handle answers this prompt; one entity comes back, carrying the
                // FID, the class id and the connection of the picked feature.
                MapInterface.NativeEntity entity = map.GetNativeEntities(null, MapInterface.MapSubjectAreaChooseFilter.Geometries, true).Single();
                Assert.Equal(MapInterface.NativeEntity.NativeGeometryType.Line, entity.GeometryType);
                Assert.Equal(1, entity.Fid);
                Assert.Equal(net.FeatureClass("PIPE").ID, entity.FeatureClassId);
                Assert.True(net.Connection.Identifier.EqualsDataSource(entity.ConnectionIdentifier));

                // Erasing the first drawing's three ids marks both polylines and the hatch as
                // erased.
                net.MapInterface.EraseNativeEntities(ids);
                Assert.All(drawn, o => Assert.True(o.IsErased));
            }
        }

        [Fact]
        public void AHatchWithoutAreaIsReportedAndItsBoundaryStays()
        {
            using (var net = new NetFixture())
            {
                long[] ids = null;
                // Two points, (0,0) and (10,0), enclose no area: only the boundary polyline is
                // drawn and returned, and the failed hatch is reported on the command line.
                string output = Output(() => ids = net.MapInterface.DrawNativeEntityPolygon(new double[] { 0, 0, 10, 0 }, new short[] { 0, 0 }, 1, "ANSI31", 1, 1));
                Assert.IsType<Polyline>(new ObjectId(new IntPtr(ids.Single())).GetObject(OpenMode.ForRead));
                Assert.Contains("The hatch could not be defined", output);
                // An interpretation array with one entry for two points is rejected with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => net.MapInterface.DrawNativeEntityPolygon(new double[] { 0, 0, 10, 0 }, new short[] { 0 }, 1, null, 1, 1));
            }
        }

        [Fact]
        public void MapDocumentServiceFollowsTheActiveDrawing()
        {
            using (var net = new NetFixture())
            {
                IMapDocumentService service = net.Service<IMapDocumentService>();
                Assert.True(service.IsQuiescent);
                IMapDocument first = service.ActiveDocument;
                Assert.Equal(net.Drawing.Name, first.Name);
                // Setting the map window's state and size drives the AutoCAD drawing window; the
                // size reads back unchanged.
                first.Window.State = State.Maximized;
                first.Window.Size = new Size(800, 600);
                Assert.Equal(Window.State.Maximized, net.Drawing.Window.WindowState);
                Assert.Equal(new Size(800, 600), first.Window.Size);
                net.Drawing.Window.WindowState = Window.State.Normal;
                // The AutoCAD state Normal reads back through the map window as Restored.
                Assert.Equal(State.Restored, first.Window.State);

                // Adding a drawing makes it active, and ActiveDocument follows it without being
                // set.
                Document other = CadApplication.DocumentManager.Add(null);
                Assert.Equal(other.Name, service.ActiveDocument.Name);
                // Setting ActiveDocument switches the AutoCAD active drawing back to the fixture's
                // drawing.
                service.ActiveDocument = first;
                Assert.Same(net.Drawing, CadApplication.DocumentManager.MdiActiveDocument);

                // The string is queued as input, so the next Command prompt reads it, without its
                // newline.
                first.SendStringToExecute("REGEN\n", true);
                Assert.Equal("REGEN", Host.Prompt("Command:"));
            }
        }

        [Fact]
        public void HiddenFeaturesGetMarkersUnlessAViewOfThemIsShown()
        {
            using (var net = new NetFixture())
            {
                AcMapLayer ducts = net.AddLayer("DUCT");
                var features = new MapFeatureClassFIDs();
                features.Add(net.FeatureClass("VALVE"), new long[] { 2 });
                features.Add(null, new long[] { 1, 3, 4 });
                DBObjectCollection markers = net.MapInterface.HighlightInvisibleFeatures(net.Handle, features);
                // The valve (a point) and the zone (an area) have no layer; the ducts are shown; the pipes have a view.
                Assert.Equal(new[] { typeof(Circle), typeof(MPolygon) }, markers.Select(m => m.GetType()).ToArray());
                // The circle marker is drawn with a red component of 255.
                Assert.Equal(255, ((Circle)markers[0]).Color.Red);

                // Once the DUCT layer is hidden, the result also includes a Polyline marker.
                ducts.Visible = false;
                Assert.Contains(net.MapInterface.HighlightInvisibleFeatures(net.Handle, features), m => m is Polyline);
            }
        }

        [Fact]
        public void EachDrawingKeepsOneGwsInterfaceInItsUserData()
        {
            Document drawing;
            // EnableSelectionHighlight is static, so its value is saved here and put back after
            // the SELECT run.
            bool highlight = Autodesk.Map.IM.GwsInterface.GwsInterface.EnableSelectionHighlight;
            using (var net = new NetFixture())
            {
                drawing = net.Drawing;
                // Made when the drawing became active: its reactor highlights a feature picked with SELECT.
                var gws = (Autodesk.Map.IM.GwsInterface.GwsInterface)drawing.UserData[MapGWSInterface.GwsInterfaceGuid];
                ObjectId valve = net.AddLayer("VALVE").FeatureEntities[2];
                Autodesk.Map.IM.GwsInterface.GwsInterface.EnableSelectionHighlight = true;
                // SELECT picks the valve by handle; with highlighting enabled, the drawing's
                // reactor highlights the entity.
                Output(() => Host.Run(new StringReader("SELECT\n" + NetFixture.HandleOf(valve) + "\n")));
                // Put back straight after the run, before any assertion can throw.
                Autodesk.Map.IM.GwsInterface.GwsInterface.EnableSelectionHighlight = highlight;
                Assert.True(((Entity)valve.GetObject(OpenMode.ForRead)).IsHighlighted);
                // NativeInterface, the drawing's UserData entry and a GwsInterfaceGetter all give
                // the same instance.
                Assert.Same(gws, net.MapInterface.NativeInterface);
                Assert.Same(gws, drawing.UserData[MapGWSInterface.GwsInterfaceGuid]);
                using (var getter = new GwsInterfaceGetter(drawing))
                    Assert.Same(gws, getter.GwsInterface);

                // Relations are tested in the data store only where it has the relate function (Oracle).
                net.MapInterface.SetSpatialMask(net.Handle, "PIPE", SpatialMaskBits.Within);
                // For the fixture's connection, the mask produces an empty relate string.
                Assert.Equal(string.Empty, gws.SpatialMask.GetSpatialRelateString("PIPE"));
                // Registers and checks in a second document, then opens it to get a connection
                // handle whose data store supports the relate test.
                net.Application.Connection.Documents.Add("NetOracle", new Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.Oracle { UserName = "NET", ServiceName = "orcl" });
                net.Application.Documents.CheckIn("NetOracle");
                int oracle = net.MapInterface.GetConnectionHandle(net.Application.Documents.Open("NetOracle").Connection);
                net.MapInterface.SetSpatialMask(oracle, "PIPE", SpatialMaskBits.AnyInteract);
                // AnyInteract on that connection becomes "mask=ANYINTERACT".
                Assert.Equal("mask=ANYINTERACT", gws.SpatialMask.GetSpatialRelateString("PIPE"));

                Document other = CadApplication.DocumentManager.Add(null);
                // The new drawing is active, and the map interface now gives that drawing's own
                // instance.
                Assert.NotSame(gws, net.MapInterface.NativeInterface);
                // CLOSE closes the active, added drawing, which removes its entry from UserData.
                Output(() => Host.Run(new StringReader("CLOSE\n")));
                Assert.False(other.UserData.ContainsKey(MapGWSInterface.GwsInterfaceGuid));
            }
            // Disposing the fixture also removes the entry from the first drawing.
            Assert.False(drawing.UserData.ContainsKey(MapGWSInterface.GwsInterfaceGuid));
        }
    }
}
