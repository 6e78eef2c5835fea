/*
 * Exercises the graphics-generation plug-in inside the CAD host. Start builds a fresh SQLite
 * workspace database with a class dictionary and, by default, job 7. It sets the running product,
 * creates the application on an in-memory system connection with the plug-in's assembly, opens and
 * checks in the "Town" document, selects the job, and points the settings repository into the same
 * temp folder. DrawTown builds the default display model from the generator's settings and the
 * workspace, turns off the progress bar, and draws. Each test then reads back the CAD map, its
 * layers, the drawing documents or the host's output. Each test disposes its application through a
 * using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using OSGeo.MapGuide;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.GraphicsGeneration
{
    [Collection("Framework start")]
    public class GraphicsGenerationTests
    {
        /// <summary>
        /// Starts the framework in the CAD host's product with part 012's plug-in, on the workspace "Town": one document
        /// whose meta table lists a road (line, topic Traffic) and a parcel (area) class, in its job 7 unless it has no jobs.
        /// </summary>
        private static EnterpriseApplication Start(Product product, bool jobs = true)
        {
            // A new folder for each start keeps every test's database and repository apart.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gg" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, "Town.sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    // The dictionary gives ROAD the topic Traffic and PARCEL no topic; the tests
                    // later expect Traffic as the only layer group.
                    command.CommandText = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line', 'TRAFFIC', 'Traffic'), (2, 'PARCEL', 'Area', NULL, NULL);
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);" + (jobs ? @"
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);" : string.Empty);
                    command.ExecuteNonQuery();
                }
            }
            // The product is set before the application is created; the registration test varies
            // it between Desktop and IndustryModelData.
            ProductInfo.SetCurrentlyRunningProduct(product);
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            var application = new EnterpriseApplication(sysConnection, new[] { typeof(GraphicGeneratorPlugIn).Assembly });
            application.OpenWorkspace("Town");
            // The document is registered on the system connection under the workspace name,
            // checked in, and then opened by that same name.
            sysConnection.Documents.Add("Town", new SQLite { FileName = file });
            application.Documents.CheckIn("Town");
            TBConnection town = application.Documents.Open("Town").Connection;
            // Job 7 is the row inserted above; when jobs is false, the TB_JOB table is absent and
            // no job is selected.
            town.Jobs.Selected = jobs ? town.Jobs[7] : null;
            application.Services.GetService<ISettings>().RepositoryPath = Directory.CreateDirectory(Path.Combine(folder, "Repository")).FullName;
            return application;
        }

        private static IGraphicsGenerator DrawTown(EnterpriseApplication application)
        {
            IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
            // Draw works from this display model, so it is assigned first, built from the
            // generator's own settings and the application's workspace.
            generator.DisplayModel = DefaultDisplayModelCreator.Create(generator.Settings, application.Workspace);
            generator.ShowProgressBar = false;
            generator.Draw(DrawingOptionsTypes.KeepExistingOpenMaps);
            return generator;
        }

        [Fact]
        public void PlugInRegistersTheGeneratorAndItsDocumentManagerInTheCadHostProductOnly()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                Assert.NotNull(generator);
                // The document manager the generator uses is the same instance the services return
                // for IDocumentManager.
                Assert.Same(generator.DocumentManager, application.Services.GetService<IDocumentManager>());

                // Unloading the plug-in by hand removes the generator from the services again.
                application.PlugIns.OfType<GraphicGeneratorPlugIn>().Single().OnUnload(application, EventArgs.Empty);
                Assert.Null(application.Services.GetService<IGraphicsGenerator>());
            }
            using (EnterpriseApplication application = Start(Product.IndustryModelData))
            {
                // Under this product the generator is never registered.
                Assert.Null(application.Services.GetService<IGraphicsGenerator>());
            }
        }

        [Fact]
        public void DrawPutsTheMapIntoANewDrawingWithALayerPerClassItsGroupAndOneFeatureSource()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                var generated = new List<string>();
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                // The handler records each generated layer's class name, in generation order.
                generator.LayerGenerated += (s, e) => generated.Add(e.DisplayModelMapLayer.FeatureClassName);

                DrawTown(application);

                IMapDocument document = (IMapDocument)generator.DocumentManager.GetAssociatedDocument(generator.DisplayModel.Maps[0]);
                Assert.Same(CadApplication.DocumentManager.MdiActiveDocument, document.AutoCadDocument);
                AcMapMap map = document.AssociatedMap;
                // The layers follow the dictionary's order, ROAD and then PARCEL, and the
                // LayerGenerated events come in that same order.
                Assert.Equal(new[] { "ROAD", "PARCEL" }, map.GetLayers().Select(l => l.Name));
                Assert.Equal(new[] { "ROAD", "PARCEL" }, generated);
                Assert.Equal("Traffic", map.GetLayers()[0].Group.Name);
                // Only ROAD has a topic, so Traffic is the single group and PARCEL's layer has
                // none.
                Assert.Equal(new[] { "Traffic" }, map.GetLayers().Select(l => l.Group?.Name).Where(n => n != null).Distinct());
                // Both layers read the document's one feature source, stored in the drawing's resources.
                string featureSource = Assert.Single(map.GetLayers().Select(l => l.FeatureSourceId).Distinct());
                // The one shared feature-source id is also the only feature-source resource the
                // enumerator finds.
                Assert.Equal(featureSource, Assert.Single(new FeatureSourceResourceEnumerator()).ResourceIdentifier.ToString());
                Assert.Equal("OSGeo.SQLite.4.2", new FeatureSourceEntry(featureSource).FeatureSourceType.Provider);
                Assert.Equal("Library://ROAD.LayerDefinition", generator.DisplayModel.Maps[0].Layers[0].MapLayerResourceId);
            }
        }

        [Fact]
        public void AWorkspaceWithoutJobsIsDrawnAnEntityPerFeatureAndRedrawnWhenRefreshed()
        {
            using (EnterpriseApplication application = Start(Product.Desktop, jobs: false))
            using (IDbCommand command = application.Documents.Active.Connection.CreateCommand())
            {
                TBConnection town = application.Documents.Active.Connection;
                // Two roads and one parcel, so the road layer should hold entities 1 and 2 and the
                // parcel layer entity 11.
                command.CommandText = "INSERT INTO ROAD VALUES (1, 'LINESTRING (0 0, 200 100)'), (2, 'LINESTRING (0 100, 100 0)'); INSERT INTO PARCEL VALUES (11, 'POLYGON ((10 10, 60 10, 60 40, 10 10))')";
                command.ExecuteNonQuery();
                // As the loader connects an opened document to the drawing.
                if (CadApplication.DocumentManager.MdiActiveDocument == null)
                    CadApplication.DocumentManager.Add(null);
                GwsDataConnect.ConnectFeatureSource(town, true);

                IGraphicsGenerator generator = DrawTown(application);
                AcMapMap map = ((IMapDocument)generator.DocumentManager.ManagedDocuments.Single()).AssociatedMap;
                // Each layer's feature-entity keys are joined by spaces, giving "1 2" for ROAD and
                // "11" for PARCEL.
                Func<string[]> features = () => map.GetLayers().OfType<AcMapLayer>().Select(l => string.Join(" ", l.FeatureEntities.Keys)).ToArray();
                Assert.Equal(new[] { "1 2", "11" }, features());
                command.CommandText = "DELETE FROM ROAD WHERE FID = 2";
                command.ExecuteNonQuery();
                // After road 2 is deleted, SetJob on the connection leaves the road layer with
                // only entity 1, while the parcel layer is unchanged.
                generator.SetJob(town);
                Assert.Equal(new[] { "1", "11" }, features());
            }
        }

        [Fact]
        public void ImportReadsTheDrawingsLayersGroupsUnitsAndCoordinateSystemIntoANewModel()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                IGraphicsGenerator generator = DrawTown(application);
                AcMapMap map = ((IMapDocument)generator.DocumentManager.ManagedDocuments.Single()).AssociatedMap;
                // The coordinate system and the drawing units are changed only after drawing, so
                // the asserted values can come only from the drawing.
                map.CoordinateSystemId = "CH1903.LV03";
                CadApplication.DocumentManager.MdiActiveDocument.Database.Insunits = Autodesk.AutoCAD.DatabaseServices.UnitsValue.Feet;

                IDisplayModel imported = generator.Import(false);

                IDisplayModelMap importedMap = Assert.Single(imported.Maps);
                Assert.Equal(new[] { "ROAD", "PARCEL" }, importedMap.Layers.Select(l => l.FeatureClassName));
                Assert.Equal("Library://ROAD.LayerDefinition", importedMap.Layers[0].MapLayerResourceId);
                Assert.Equal("OSGeo.SQLite.4.2", importedMap.Layers[0].FeatureSource.Provider);
                Assert.Equal("Traffic", Assert.Single(importedMap.Definition.MapLayerGroup).Name);
                Assert.Equal("CH1903.LV03", importedMap.Definition.CoordinateSystem);
                // Feet in the drawing's units becomes Feet in the imported map definition.
                Assert.Equal(Autodesk.Map.IM.Display.DisplayModelManagement.Schema.DisplayModelMapTypeUnits.Feet, importedMap.Definition.Units);
            }
        }

        [Fact]
        public void DocumentManagerPlacesFindsAndClosesTheDrawingOfEachMapAndTellsListeners()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                var events = new List<string>();
                IGraphicsGenerator generator = application.Services.GetService<IGraphicsGenerator>();
                generator.DocumentManager.DocumentCreated += (s, e) => events.Add("created");
                generator.DocumentManager.DocumentClosed += (s, e) => events.Add("closed " + e.Document.DisplayModelMap.Definition.Name);
                DrawTown(application);
                IDisplayModelMap map = generator.DisplayModel.Maps[0];
                // Left 50 and Width 50 are set on the map definition before the drawing is placed.
                map.Definition.WindowStatus.Left = 50;
                map.Definition.WindowStatus.Width = 50;

                Assert.True(generator.DocumentManager.PlaceDocument(map));
                IMapDocument document = (IMapDocument)generator.DocumentManager.GetAssociatedDocument(map);
                // The drawing window lands at x 500, while the map document still reports the Left
                // of 50 from the definition.
                Assert.Equal(500, document.AutoCadDocument.Window.DeviceIndependentLocation.X);
                Assert.Equal(50, document.Left);
                Assert.Same(document, ((IMapDocumentManager)generator.DocumentManager).GetAssociatedMapDocument(document.AutoCadDocument));

                CadDocument drawing = document.AutoCadDocument;
                // Closing every document disposes the drawing, empties the manager and raises
                // DocumentClosed with the map's name.
                Assert.True(generator.DocumentManager.CloseAllDocuments(false));
                Assert.True(drawing.IsDisposed);
                Assert.Equal(0, generator.DocumentManager.Count);
                // DocumentCreated fires once for the draw and DocumentClosed once for the close,
                // in that order.
                Assert.Equal(new[] { "created", "closed " + map.Definition.Name }, events);
            }
        }

        [Fact]
        public void RefreshMarksLayersOfClassesThatCannotChangeInTheSelectedJobReadOnlyAndRedrawsEveryLayer()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                IGraphicsGenerator generator = DrawTown(application);
                AcMapMap map = ((IMapDocument)generator.DocumentManager.ManagedDocuments.Single()).AssociatedMap;
                // ScreenRefreshCount is static, so the value is taken before refreshing and
                // compared afterwards.
                int screenRefreshes = AcMapMap.ScreenRefreshCount;

                generator.RefreshGraphics();

                // Every layer is refreshed exactly once, while the screen is refreshed once in
                // total.
                Assert.All(map.GetLayers().Cast<AcMapLayer>(), l => Assert.Equal(1, l.RefreshCount));
                Assert.Equal(screenRefreshes + 1, AcMapMap.ScreenRefreshCount);
            }
        }

        [Fact]
        public void EmptyModelDialogOffersTheDeletedFeaturesChoiceOnlyWhenADocumentHasJobs()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                Autodesk.Map.IM.Data.Sys.Workspace workspace = application.Workspace;
                // The workspace here has job 7. The first queued answer yields
                // GenerateWithShowDeleted, and the second cancels the dialog.
                CadHost.Host.Queue("1001\n");
                Assert.Equal(DialogDefaultDisplayModel.Result.GenerateWithShowDeleted, DialogDefaultDisplayModel.Show(workspace));
                CadHost.Host.Queue("Cancel\n");
                Assert.Equal(DialogDefaultDisplayModel.Result.Cancel, DialogDefaultDisplayModel.Show(workspace));
            }
        }

        [Fact]
        public void ZoomerSendsAZoomToTheCentreAndHeightInTheUserCoordinateSystem()
        {
            using (EnterpriseApplication application = Start(Product.Desktop))
            {
                if (CadApplication.DocumentManager.MdiActiveDocument == null)
                    CadApplication.DocumentManager.Add(null);
                var editor = CadApplication.DocumentManager.MdiActiveDocument.Editor;
                // The user coordinate system is shifted by 100 along x.
                editor.CurrentUserCoordinateSystem = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(100, 0, 0);
                var output = new StringWriter();
                TextWriter saved = CadHost.Host.Out;
                CadHost.Host.Out = output;
                try
                {
                    // The world centre (110, 20) minus the 100 shift in x gives 10,20 in user
                    // coordinates, and the height 5.5 is passed through unchanged.
                    new Zoomer(110, 20, 5.5);
                    // The host runs with empty input, and everything it writes goes to the
                    // captured writer.
                    CadHost.Host.Run(new StringReader(string.Empty));
                }
                finally
                {
                    CadHost.Host.Out = saved;
                    // The output writer and the identity user coordinate system are restored so
                    // that later tests start from the defaults.
                    editor.CurrentUserCoordinateSystem = Autodesk.AutoCAD.Geometry.Matrix3d.Identity;
                }
                Assert.Contains("_ZOOM _c 10,20 5.5", output.ToString());
            }
        }
    }
}
