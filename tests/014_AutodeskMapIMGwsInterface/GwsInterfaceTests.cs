/*
 * Exercises the GWS interface against the CAD host. Each test builds a new drawing with two-point
 * polylines standing in for features, and ties them to feature IDs through a layer's
 * FeatureEntities map. The layers point at an SQLite database connected as the loader connects it,
 * or at an Oracle data store on the industry model provider. The tests then check highlighting and
 * bounds, feature info prompts, regeneration, job SQL, layer detection, feature source creation,
 * display model saving, edit-set and offline events, and the helper classes. The static
 * EnableSelectionHighlight switch is saved and restored, because the other tests see the same
 * value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.GwsInterface;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using OSGeo.MapGuide;
using Xunit;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using GwsApi = Autodesk.Map.IM.GwsInterface.GwsInterface;
using Host = CadHost.Host;

namespace Tests.GwsInterface
{
    public class GwsInterfaceTests
    {
        /// <summary>
        /// Used both for the feature sources the tests create and for the connection
        /// StatementsRunOn opens, so that connection can see the SQL the interface ran on the same
        /// store.
        /// </summary>
        private const string Topobase = "Autodesk.Topobase.FdoProvider";

        /// <summary>
        /// The added drawing becomes the active one, which FeatureInfoPromptOutcomes relies on when
        /// a second NewDrawing makes the first inactive.
        /// </summary>
        private static Document NewDrawing() => Application.DocumentManager.Add("");

        /// <summary>
        /// A straight two-vertex polyline: the zero arguments of AddVertexAt are bulge and start
        /// and end widths. The bounds assertions are computed from these end points.
        /// </summary>
        private static ObjectId AddLine(Database database, double x1, double y1, double x2, double y2)
        {
            var polyline = new Polyline();
            polyline.AddVertexAt(0, new Point2d(x1, y1), 0, 0, 0);
            polyline.AddVertexAt(1, new Point2d(x2, y2), 0, 0, 0);
            // Only added to the database, not to a block table record, so the tests reach it
            // through its ObjectId alone.
            return database.AddDBObject(polyline);
        }

        /// <summary>An SQLite database connected to the drawing the way the loader does, and a layer of its class.</summary>
        private static TBConnection ConnectSqlite(Document drawing, string className, out AcMapLayer layer)
        {
            var sqlite = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
            // A GUID file name keeps each test's database apart from every other in the shared
            // temp folder.
            sqlite.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");
            // Creates the empty file so the database exists when the feature source is connected.
            // ConnectFeatureSourceMakesOneConnectedSourcePerSqliteDatabase shows that a missing
            // file with creation off gets no source.
            File.Create(sqlite.FileName).Dispose();
            var connection = new TBConnection(sqlite) { DocumentName = "Water:Net" };
            // Passing true creates the feature source when none exists yet and sets
            // connection.FeatureSource to its resource id, which the layer below uses.
            GwsDataConnect.ConnectFeatureSource(connection, true);
            // The layer takes the class name as its own name, and its feature class is qualified
            // as "Default:" plus the class name.
            layer = AddLayer(drawing, className, connection.FeatureSource, "Default:" + className);
            return connection;
        }

        private static AcMapLayer AddLayer(Document drawing, string name, string featureSourceId, string featureClassName)
        {
            var layer = new AcMapLayer(name, new MgResourceIdentifier("Library://" + name + ".LayerDefinition"), featureSourceId, featureClassName);
            // Registering the layer in the drawing's map is what lets the interface find the layer
            // and its entities for a data store.
            AcMapMap.GetMap(drawing.Database).GetLayers().Add(layer);
            return layer;
        }

        /// <summary>A feature source of an Oracle data store on the industry model provider, with one layer.</summary>
        private static GwsDataStoreConnection AddTopobaseSource(Document drawing, string dataStore, out AcMapLayer layer)
        {
            // The feature source is named after the data store, so tests can look it up again by
            // that name with Find.
            var source = AcMapFeatureSourceManager.GetInstance(drawing.Database).Create(dataStore, Topobase, true);
            source.Parameters["DataStore"] = dataStore;
            source.Parameters["Service"] = "ORCL";
            // The layer is named dataStore_PIPE, for example TBPOWER_PIPE, which is the name the
            // edit-set and offline events report.
            layer = AddLayer(drawing, dataStore + "_PIPE", source.ResourceId, dataStore + ":PIPE");
            var oracle = ConnectionIdentifier.Create<ConnectionIdentifier.Oracle>();
            oracle.UserName = dataStore;
            oracle.ServiceName = "ORCL";
            // The Oracle identifier carries the same user and service as the feature source
            // parameters, which is how the interface matches this connection to the source. An
            // identifier with another user, such as TBGAS, is not found.
            return new GwsDataStoreConnection(oracle);
        }

        private static IList<string> StatementsRunOn(string dataStore)
        {
            // Opens a fresh provider connection with the same DataStore and Service properties and
            // returns the statements recorded for that store.
            var connection = (ProviderConnection)FeatureAccessManager.GetConnectionManager().CreateConnection(Topobase);
            connection.ConnectionInfo.ConnectionProperties.SetProperty("DataStore", dataStore);
            connection.ConnectionInfo.ConnectionProperties.SetProperty("Service", "ORCL");
            return connection.ExecutedStatements;
        }

        /// <summary>
        /// The handle text is typed at selection prompts to name an entity.
        /// </summary>
        private static string HandleOf(ObjectId id) => ((DBObject)id.GetObject(OpenMode.ForRead)).Handle.ToString();

        private static bool Highlighted(ObjectId id) => ((Entity)id.GetObject(OpenMode.ForRead)).IsHighlighted;

        [Fact]
        public void ToggleSelectionHighlightCommandSwitchesHighlightOfPickedFeatures()
        {
            // Kept here and restored in the finally block, since the switch is static and would
            // otherwise leak into other tests.
            bool before = GwsApi.EnableSelectionHighlight;
            try
            {
                GwsApi.EnableSelectionHighlight = false;
                Document drawing = NewDrawing();
                ConnectSqlite(drawing, "PIPE", out AcMapLayer layer);
                ObjectId feature = AddLine(drawing.Database, 0, 0, 1, 1);
                ObjectId plain = AddLine(drawing.Database, 5, 5, 6, 6);
                // Only this entity is a feature (FID 7); the other line belongs to no layer and
                // serves as the control.
                layer.FeatureEntities[7] = feature;
                using (new GwsApi(drawing.Database))
                {
                    // Typed into the host, which registers the command when it loads the assembly.
                    var output = new StringWriter();
                    // Redirects the host's console so the echoed command line can be checked, and
                    // puts it back before asserting.
                    Host.Out = output;
                    // Loading the assembly makes the host register its commands, so the typed name
                    // below resolves.
                    Host.Load(typeof(GwsApi).Assembly);
                    // Starting from false, one run of the command switches the flag to true.
                    Host.Run(new StringReader("ToggleSelectionHighlight\n"));
                    Host.Out = Console.Out;
                    Assert.Contains("Command: ToggleSelectionHighlight", output.ToString());
                    Assert.True(GwsApi.EnableSelectionHighlight);
                    // With highlighting on, setting the implied selection highlights only the
                    // entity tied to a feature, not the plain line.
                    drawing.Editor.SetImpliedSelection(new[] { feature, plain });
                    Assert.True(Highlighted(feature));
                    Assert.False(Highlighted(plain));

                    // Calling the command method directly toggles the flag back off.
                    GwsApi.ToggleSelectionHighlight();
                    Assert.False(GwsApi.EnableSelectionHighlight);
                    // With the switch off, selecting the feature leaves it unhighlighted.
                    drawing.Editor.SetImpliedSelection(new[] { feature });
                    Assert.False(Highlighted(feature));
                }
            }
            finally
            {
                GwsApi.EnableSelectionHighlight = before;
            }
        }

        [Fact]
        public void HighlightFeaturesHighlightsTheClassFidsAndGivesTheirBounds()
        {
            Document drawing = NewDrawing();
            TBConnection connection = ConnectSqlite(drawing, "PIPE", out AcMapLayer pipes);
            // A second class on the same feature source. Its FID 1 collides with a pipe FID, which
            // shows that highlighting by class keeps the two apart.
            AcMapLayer valves = AddLayer(drawing, "VALVE", connection.FeatureSource, "Default:VALVE");
            pipes.FeatureEntities[1] = AddLine(drawing.Database, 0, 0, 2, 1);
            pipes.FeatureEntities[2] = AddLine(drawing.Database, 5, -3, 6, 4);
            pipes.FeatureEntities[3] = AddLine(drawing.Database, 50, 50, 60, 60);
            valves.FeatureEntities[1] = AddLine(drawing.Database, 100, 100, 101, 101);
            var store = new GwsDataStoreConnection(connection);

            using (var gws = new GwsApi(drawing.Database))
            {
                // FID 99 has no entity and is skipped. The bounds span FIDs 1 and 2: x from
                // min(0,2,5,6)=0 to 6, and y from min(0,1,-3,4)=-3 to 4.
                gws.HighlightFeatures(store, "PIPE", new long[] { 1, 2, 99 }, null, out BoundingCube bounds);

                Assert.True(Highlighted(pipes.FeatureEntities[1]));
                Assert.True(Highlighted(pipes.FeatureEntities[2]));
                Assert.False(Highlighted(pipes.FeatureEntities[3]));
                Assert.False(Highlighted(valves.FeatureEntities[1]));
                Assert.Equal(new[] { 0.0, -3.0, 6.0, 4.0 }, new[] { bounds.MinX, bounds.MinY, bounds.MaxX, bounds.MaxY });

                // GetBoundingCube only measures; pipe 3 stays unhighlighted.
                BoundingCube third = gws.GetBoundingCube(store, "PIPE", new long[] { 3 });
                Assert.Equal(new[] { 50.0, 50.0, 60.0, 60.0 }, new[] { third.MinX, third.MinY, third.MaxX, third.MaxY });
                Assert.False(Highlighted(pipes.FeatureEntities[3]));
                // No matching entity gives a null cube rather than an empty one.
                Assert.Null(gws.GetBoundingCube(store, "PIPE", new long[] { 99 }));

                // Unhighlighting is not limited to one class.
                valves.FeatureEntities[2] = AddLine(drawing.Database, 0, 0, 1, 0);
                gws.HighlightFeatures(store, "VALVE", new long[] { 2 }, null);
                gws.HighlightFeatures(store, "PIPE", new long[] { 3 }, null);
                // Called without a class, FIDs 1 and 2 are cleared in both PIPE and VALVE, while
                // pipe 3, which is not named, stays highlighted.
                gws.UnHighlightFeatures(store, new long[] { 1, 2 });
                Assert.False(Highlighted(pipes.FeatureEntities[1]));
                Assert.False(Highlighted(pipes.FeatureEntities[2]));
                Assert.False(Highlighted(valves.FeatureEntities[2]));
                Assert.True(Highlighted(pipes.FeatureEntities[3]));

                // Clears every highlighted feature of the store, whatever its class.
                gws.UnHighlightAllTBFeatures(store);
                Assert.False(Highlighted(pipes.FeatureEntities[3]));
            }
        }

        /// <summary>
        /// A report that asks to abort at every check, so processing stops before anything is done.
        /// </summary>
        private class AbortingReport : IGwsReport
        {
            public int StartValue { get; set; }
            public int MaxValue { get; set; }
            public bool AbortRequested() => true;
            public void StatusMessage(string message) { }
            public void UpdateProgress(string title, int percent) { }
            public void UpdateProgressPercentage(int percent) { }
        }

        [Fact]
        public void HighlightStopsWhenTheReportAsksToAbortAndChecksItsArguments()
        {
            Document drawing = NewDrawing();
            TBConnection connection = ConnectSqlite(drawing, "PIPE", out AcMapLayer pipes);
            pipes.FeatureEntities[1] = AddLine(drawing.Database, 0, 0, 2, 1);
            var store = new GwsDataStoreConnection(connection);
            using (var gws = new GwsApi(drawing.Database))
            {
                // Aborting leaves the feature unhighlighted and gives null bounds.
                gws.HighlightFeatures(store, "PIPE", new long[] { 1 }, new AbortingReport(), out BoundingCube bounds);
                Assert.False(Highlighted(pipes.FeatureEntities[1]));
                Assert.Null(bounds);

                // A null store connection or a null FID list is rejected with
                // ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => gws.HighlightFeatures(null, "PIPE", new long[] { 1 }, null));
                Assert.Throws<ArgumentNullException>(() => gws.UnHighlightFeatures(store, null));
            }
        }

        [Fact]
        public void FeatureInfoOfPickedEntitiesGivesTheFeaturesOfTheDataStore()
        {
            Document drawing = NewDrawing();
            TBConnection connection = ConnectSqlite(drawing, "PIPE", out AcMapLayer pipes);
            ObjectId feature = AddLine(drawing.Database, 0, 0, 3, 4);
            ObjectId plain = AddLine(drawing.Database, 1, 1, 2, 2);
            // Only this entity maps to a feature (FID 42); the plain line gets no industry model
            // info.
            pipes.FeatureEntities[42] = feature;

            using (var gws = new GwsApi(drawing.Database))
            {
                // Queues the two handles as input for the next prompt, which FeatureInfo then
                // reads.
                drawing.SendStringToExecute(HandleOf(feature) + " " + HandleOf(plain) + "\n", true, false, false);
                GwsFeatureInfoSelectionResult result = gws.FeatureInfo("Select pipes", false, true);

                Assert.Equal(GwsFeatureInfoSelectionStatus.Success, result.Status);
                // One info for each entity named, in the order typed.
                Assert.Equal(2, result.FeatureInfos.Count);
                GwsTopobaseFeatureInfo info = result.FeatureInfos[0].TopobaseInfo;
                Assert.Equal(42, info.Fid);
                Assert.Equal("PIPE", info.FeatureClassName);
                Assert.True(connection.Identifier.EqualsDataSource(info.DataStoreConnection.Identifier));
                Assert.Equal("PIPE", info.Map3DLayerName);
                Assert.IsType<LineString>(result.FeatureInfos[0].AutoCadInfo.Geometry);
                // An entity outside every layer still gets its AutoCAD info, but no industry model
                // info.
                Assert.Null(result.FeatureInfos[1].TopobaseInfo);
                Assert.Equal(plain, result.FeatureInfos[1].AutoCadInfo.AutoCadObjectId);

                // A single pick takes the first entity named.
                drawing.SendStringToExecute(HandleOf(plain) + " " + HandleOf(feature) + "\n", true, false, false);
                Assert.Equal(plain, gws.FeatureInfo("Pick", true).FeatureInfos.Single().AutoCadInfo.AutoCadObjectId);
            }
        }

        [Fact]
        public void FeatureInfoPromptOutcomes()
        {
            Document drawing = NewDrawing();
            using (var gws = new GwsApi(drawing.Database))
            {
                // Naming nothing is an error of the prompt without a selection: reported as success without infos.
                drawing.SendStringToExecute("FFFFFFF\n", true, false, false);
                GwsFeatureInfoSelectionResult none = gws.FeatureInfo("Pick", true);
                Assert.Equal(GwsFeatureInfoSelectionStatus.Success, none.Status);
                Assert.Null(none.FeatureInfos);

                // An empty pick-first set is the same.
                Assert.Equal(GwsFeatureInfoSelectionStatus.Success, gws.FeatureInfo().Status);

                // The end of input cancels.
                Assert.Equal(GwsFeatureInfoSelectionStatus.Cancel, gws.FeatureInfo("Pick", true).Status);

                // Selecting works only in the active drawing.
                NewDrawing();
                Assert.Throws<GwsInterfaceException>(() => gws.FeatureInfo("Pick", true));
            }
        }

        [Fact]
        public void RegenerateFeaturesRaisesTheEventAndRefreshesTheClassLayers()
        {
            Document drawing = NewDrawing();
            TBConnection connection = ConnectSqlite(drawing, "PIPE", out AcMapLayer pipes);
            AcMapLayer valves = AddLayer(drawing, "VALVE", connection.FeatureSource, "Default:VALVE");
            var featureClass = new FeatureClass(connection, "PIPE");
            var fids = new long[] { 4, 5 };
            var raised = new List<GwsRegeneratingFeaturesEventArgs>();

            using (var gws = new GwsApi(drawing.Database))
            {
                // Subscribed before the call, so the single raise can be captured.
                gws.GwsRegeneratingFeatures += (sender, e) => raised.Add(e);
                gws.RegenerateFeatures(new GwsDataStoreConnection(connection), featureClass, fids, new GwsReport(false));

                // The event receives the caller's own array instance, not a copy.
                Assert.Same(fids, raised.Single().Fids);
                // Only the layers of the given class are refreshed; VALVE is untouched.
                Assert.Equal(1, pipes.RefreshCount);
                Assert.Equal(0, valves.RefreshCount);

                // Without a class every layer of the data store is redrawn.
                gws.RegenerateFeatures(new GwsDataStoreConnection(connection), (FeatureClass)null, fids, null);
                Assert.Equal(2, pipes.RefreshCount);
                Assert.Equal(1, valves.RefreshCount);
            }
        }

        [Fact]
        public void HistoricalViewAndShowDeletedRunTheJobSqlOnEachStoreConnection()
        {
            Document drawing = NewDrawing();
            GwsDataStoreConnection store = AddTopobaseSource(drawing, "TBWATER", out AcMapLayer layer);
            using (var gws = new GwsApi(drawing.Database))
            {
                // The apostrophe in the value is doubled inside the SQL literal, as the expected
                // statement shows.
                gws.SetHistoricalView(store, "2020-01-31 O'Clock");
                // true is written as 1 in the job call.
                gws.SetShowDeletedFeatures(store, true);

                // Both statements ran, in call order, on the connection for TBWATER.
                Assert.Equal(new[]
                {
                    "BEGIN TBWATER.JOB3.SETHISTORICALVIEW('2020-01-31 O''Clock'); END;",
                    "BEGIN TBWATER.JOB3.setShowDeleted(1); END;"
                }, StatementsRunOn("TBWATER"));

                var other = ConnectionIdentifier.Create<ConnectionIdentifier.Oracle>();
                other.UserName = "TBGAS";
                other.ServiceName = "ORCL";
                // No feature source in the drawing matches this identifier, so the call throws
                // instead of running SQL.
                Assert.Throws<GwsDataStoreConnectionNotFoundException>(() => gws.SetShowDeletedFeatures(new GwsDataStoreConnection(other), false));
            }
        }

        [Fact]
        public void HasTopobaseLayersLooksForLayersOfTheDataStores()
        {
            Document drawing = NewDrawing();
            GwsDataStoreConnection store = AddTopobaseSource(drawing, "TBSEWER", out AcMapLayer layer);
            var other = new GwsDataStoreConnection(ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>());
            using (var gws = new GwsApi(drawing.Database))
            {
                // True as soon as any store in the list has a layer in the drawing.
                Assert.True(gws.HasTopobaseLayers(new[] { other, store }));
                Assert.False(gws.HasTopobaseLayers(new[] { other }));
                // With the second argument true, the answer stays false until the feature source
                // is connected, as the lines below show.
                Assert.False(gws.HasTopobaseLayers(new[] { store }, true));
                Assert.True(gws.TopobaseLayerExists);
                // A null list is rejected with ArgumentException.
                Assert.Throws<ArgumentException>(() => gws.HasTopobaseLayers(null));

                AcMapFeatureSourceManager.GetInstance(drawing.Database).Find("TBSEWER").Connect();
                Assert.True(gws.HasTopobaseLayers(new[] { store }, true));
                Assert.True(gws.IsModelBasedDataStore("Library://TBSEWER.FeatureSource"));

                AddLayer(drawing, "ROADS", "Library://Roads.FeatureSource", "Default:ROADS");
                // A layer whose feature source does not exist makes the lookup throw, with the
                // layer name as the message.
                Assert.Equal("ROADS", Assert.Throws<GwsFeatureSourceNotFoundForLayerException>(() => gws.HasTopobaseLayers(new[] { other })).Message);
            }
        }

        [Fact]
        public void ConnectFeatureSourceMakesOneConnectedSourcePerSqliteDatabase()
        {
            Document drawing = NewDrawing();
            var manager = AcMapFeatureSourceManager.GetInstance(drawing.Database);
            // An existing source already uses the derived name with suffix 1, so the new source
            // gets suffix 2.
            manager.Create("Water_Net_1", "OSGeo.SDF", false);
            var sqlite = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
            sqlite.FileName = Path.Combine(Path.GetTempPath(), "water.sqlite");
            File.Create(sqlite.FileName).Dispose();
            // The slash in the document name becomes an underscore in the source name, as
            // Water_Net_2 shows.
            var connection = new TBConnection(sqlite) { DocumentName = "Water/Net" };

            GwsDataConnect.ConnectFeatureSource(connection, true);

            IGWSFeatureSource source = manager.Find("Water_Net_2");
            Assert.Equal("OSGeo.SQLite", source.ProviderName);
            Assert.Equal(sqlite.FileName, source.Parameters["File"]);
            Assert.True(source.IsConnected);
            Assert.Equal("Library://Water_Net_2.FeatureSource", connection.FeatureSource);

            // Connecting again, by id or not, reuses the source.
            GwsDataConnect.ConnectFeatureSource(connection, "Library://Water_Net_2.FeatureSource", true);
            GwsDataConnect.ConnectFeatureSource(connection, false);
            // One SDF source and one SQLite source: neither call made a new source.
            Assert.Equal(2, manager.Names.Count);

            // Without creation nothing is made for a database the drawing does not show.
            var other = ConnectionIdentifier.Create<ConnectionIdentifier.SQLite>();
            other.FileName = Path.Combine(Path.GetTempPath(), "gas.sqlite");
            // The file is not created and creation is off, so no source is added.
            GwsDataConnect.ConnectFeatureSource(new TBConnection(other) { DocumentName = "Gas" });
            Assert.Equal(2, manager.Names.Count);
        }

        [Fact]
        public void SymbolNamesFollowTheHostRules()
        {
            // Spaces inside the name and the "|" character are accepted.
            Assert.True(GwsDisplayModelHelper.ValidateSymbolName("Valve 10|Red"));
            Assert.False(GwsDisplayModelHelper.ValidateSymbolName("Valve<10>"));
            Assert.False(GwsDisplayModelHelper.ValidateSymbolName(""));
            // Empty names and names with a leading space are rejected.
            Assert.False(GwsDisplayModelHelper.ValidateSymbolName(" Valve"));
        }

        [Fact]
        public void SaveResourceWritesTheMapLayersAndSymbolLibraries()
        {
            Document drawing = NewDrawing();
            AddLayer(drawing, "PIPE", "Library://Water_1.FeatureSource", "Default:PIPE");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".map");
            // The helper is given no drawing; the layer added to the drawing just created appears
            // in the output.
            new GwsDisplayModelHelper().SaveResource("Library://Water.MapDefinition", file, new[] { "Valves" });

            XElement map = XElement.Load(file);
            Assert.Equal("Library://Water.MapDefinition", (string)map.Element("Name"));
            Assert.Equal("Library://PIPE.LayerDefinition", (string)map.Element("MapLayer").Element("ResourceId"));
            Assert.Equal("Valves", (string)map.Element("SymbolLibrary"));

            // The target path puts a folder under an existing file, so writing fails and surfaces
            // as GwsSaveFailedException.
            Assert.Throws<GwsSaveFailedException>(() => new GwsDisplayModelHelper().SaveResource("m", Path.Combine(file, "x", "y.map"), null));
        }

        [Fact]
        public void EditSetEventsReachTheListenersAndTheirCancelReachesTheMap()
        {
            Document drawing = NewDrawing();
            GwsDataStoreConnection store = AddTopobaseSource(drawing, "TBPOWER", out AcMapLayer modelLayer);
            AcMapLayer fileLayer = AddLayer(drawing, "ROADS", "Library://Roads.FeatureSource", "Default:ROADS");
            // Two FIDs in the edit set make FeatureCount 2 in the save event.
            modelLayer.EditSet.Add(3);
            modelLayer.EditSet.Add(4);
            AcMapMap map = AcMapMap.GetMap(drawing.Database);
            var saves = new List<BeforeEditSetSaveEventArgs>();
            var switches = new List<OfflineModeToBeChangedCancelEventArgs>();

            using (var events = new GwsEvents(drawing.Database))
            {
                // Cancels saves only for industry model layers.
                events.BeforeEditSetSave += (sender, e) => { saves.Add(e); e.Cancel = e.IsTopobaseLayer; };
                events.OfflineModeToBeChanged += (sender, e) => { switches.Add(e); e.Cancel = e.GwsLayerInfos.Any(l => l.IsTopobaseLayer); };

                // A cancelled save returns false; the file-based layer saves.
                Assert.False(map.SaveEditSet(modelLayer));
                Assert.True(map.SaveEditSet(fileLayer));
                Assert.Equal("TBPOWER_PIPE", saves[0].GwsLayerName);
                Assert.Equal(2, saves[0].FeatureCount);
                Assert.False(saves[1].IsTopobaseLayer);

                // Cancelling the switch makes SetOffline return false and leaves the map online.
                Assert.False(map.SetOffline(true));
                Assert.False(map.IsOffline);
                Assert.True(switches.Single().Offline);
                // Every layer of the map is listed, in the order the layers were added.
                Assert.Equal(new[] { "TBPOWER_PIPE", "ROADS" }, switches.Single().GwsLayerInfos.Select(l => l.GwsLayerName));
            }

            // Disposing GwsEvents detaches its handlers: the save now succeeds and no further
            // event is recorded.
            Assert.True(map.SaveEditSet(modelLayer));
            Assert.Equal(2, saves.Count);
        }

        [Fact]
        public void HelpersGiveTheClassGuidAndTheEntityAttributes()
        {
            Assert.Equal("D8DA6351-0A74-43d2-9FC5-7959E052E332", GwsUtils.Instance.GetGwsClassGuid(typeof(GwsApi)));
            // A class without the GUID attribute gives null.
            Assert.Null(GwsUtils.Instance.GetGwsClassGuid(typeof(GwsReport)));

            var text = new MText { Rotation = 1.5, Contents = "DN 100", Attachment = AttachmentPoint.BottomRight };
            // Rotation becomes ORIENTATION and the contents become LABEL_TEXT. The attachment
            // point is split into its two parts, so BottomRight gives Right and Bottom.
            GwsTopobaseGeometryAttributes attributes = GwsTopobaseGeometryAttributes.Create(text);
            Assert.Equal(new[] { "ORIENTATION=1.5", "LABEL_TEXT=DN 100", "HORIZONTAL_ALIGNMENT=Right", "VERTICAL_ALIGNMENT=Bottom" },
                attributes.GwsAttributes.Select(a => a.DataColumn + "=" + a.DataValue));

            var line = new Polyline();
            line.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            line.AddVertexAt(1, new Point2d(1, 1), 0, 0, 0);
            // Geometry is taken from a polyline entity as a line string.
            Assert.IsType<LineString>(GwsTopobaseGeometryAttributes.Create(line).Geometry);
            Assert.Throws<ArgumentNullException>(() => GwsTopobaseGeometryAttributes.Create(null));
        }
    }
}
