using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Loader;
using Xunit;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.Loader
{
    /// <summary>
    /// Edit set mode (job 4) as the loader's commands run it on a drawing connected to an enterprise workspace database
    /// (SQLite here): the features in view are copied into the edit-set template database that the workspace database names,
    /// edited, checked in, and the drawing goes back to the enterprise database.
    /// </summary>
    public class EditSetTests
    {
        [Fact]
        public void EditSetModeCopiesTheFeaturesInViewAndTheirChangesAreCheckedIn() => HostDomain.Run(typeof(EditSetTests), nameof(EditSetInHost));

        private static void EditSetInHost()
        {
            string enterpriseFile = ConnectAndDraw(out CadDocument drawing, out EnterpriseApplication enterprise);

            Assert.DoesNotContain("Failed", LoaderTests.Run("IMEDITSETMODE\n"));
            IDMDocument document = TopobaseLoader.DocumentManager.GetIDMDocument(drawing);
            Assert.IsType<EmbeddedApplication>(document.Application);
            TBConnection copy = document.Application.Documents.Active.Connection;
            Assert.Equal("Main street,Harbour", Names(copy.Identifier));

            copy.FeatureClasses["PIPE"].DeleteFeatures(new long[] { 1 });
            Assert.Contains("1 changed features were checked in.", LoaderTests.Run("IMCHECKIN\n"));
            Assert.Equal("Harbour,Far", LoaderTests.Execute(enterpriseFile, "SELECT GROUP_CONCAT(NAME) FROM PIPE"));

            LoaderTests.Run("IMDIRECTUPDATEMODE\n");
            Assert.Null(TopobaseLoader.DocumentManager.GetIDMDocument(drawing));
            Assert.Same(enterprise, TopobaseLoader.DocumentManager.GetApplication(drawing));

            // The layers read the workspace again: a row changed there shows after a regenerate, and the map shows the workspace.
            LoaderTests.Execute(enterpriseFile, "UPDATE PIPE SET GEOM = 'LINESTRING (0 6, 10 6)' WHERE FID = 2");
            IGraphicsGenerator generator = enterprise.Services.GetService<IGraphicsGenerator>();
            generator.DrawMapToDwg(generator.DisplayModel.Maps[0], drawing);
            var layer = (AcMapLayer)AcMapMap.GetMap(drawing.Database).GetLayers().Single();
            Assert.Equal(6.0, ((Polyline)layer.FeatureEntities[2].GetObject(OpenMode.ForRead)).GetPoint3dAt(0).Y);
            LoaderTests.Run("IMEDITSETMODE\n");
            Assert.IsType<EmbeddedApplication>(TopobaseLoader.DocumentManager.GetApplication(drawing));
            LoaderTests.Run("CLOSE\nMAPDBDISCONNECT\n");
        }

        [Fact]
        public void RefreshingTheEditSetCopiesWhatWasAddedToTheWorkspace() => HostDomain.Run(typeof(EditSetTests), nameof(RefreshInHost));

        private static void RefreshInHost()
        {
            // A workspace of its own: the host keeps the connection of a feature source of the same name.
            string enterpriseFile = ConnectAndDraw(out CadDocument drawing, out _, "Sewer");
            LoaderTests.Run("IMEDITSETMODE\n");
            LoaderTests.Execute(enterpriseFile, "INSERT INTO PIPE VALUES (4, 'New', 'LINESTRING (0 8, 10 8)')");

            LoaderTests.Run("InternalIMRefreshEDB\n");
            Assert.Equal("Main street,Harbour,New", Names(TopobaseLoader.DocumentManager.GetIDMDocument(drawing).Application.Documents.Active.Connection.Identifier));
            LoaderTests.Run("CLOSE\nMAPDBDISCONNECT\n");
        }

        /// <summary>Connects a new drawing to a workspace database (of the name) with an edit-set template, named at the prompt, and draws its graphics.</summary>
        private static string ConnectAndDraw(out CadDocument drawing, out EnterpriseApplication enterprise, string name = "Water")
        {
            LoaderTests.Start();
            // The user's choice: graphics are drawn into the drawings already open.
            Autodesk.Map.IM.Forms.Application.ApplicationInitialized += (sender, e) =>
                e.InitializedApplication.Services.GetService<ISettings>().DrawingOptions = DrawingOptionsTypes.ReuseExistingOpenMaps;
            string enterpriseFile = Path.Combine(Path.GetDirectoryName(LoaderTests.EmbeddedDrawing()), name + ".sqlite");
            LoaderTests.Execute(enterpriseFile, "CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);" +
                "INSERT INTO TB_DICTIONARY VALUES (1, 'PIPE', 'Line');" +
                "CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);" +
                "INSERT INTO PIPE VALUES (1, 'Main street', 'LINESTRING (0 0, 10 0)'), (2, 'Harbour', 'LINESTRING (0 5, 10 5)'), (3, 'Far', 'LINESTRING (500 500, 510 500)');" +
                "CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER); INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);" +
                "CREATE TABLE TB_VARIABLE (NAME TEXT, VALUE TEXT, USER_ID TEXT, DESCRIPTION TEXT); INSERT INTO TB_VARIABLE VALUES ('EditSetTemplate', 'Template.sqlite', NULL, NULL);");
            // The template database the workspace names, beside it.
            LoaderTests.Execute(Path.Combine(Path.GetDirectoryName(enterpriseFile), "Template.sqlite"), "CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);" +
                "INSERT INTO TB_DICTIONARY VALUES (1, 'PIPE', 'Line'); CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);");
            StartSettings.DatabaseFile = null;
            CoreApplication.SetSystemVariable("VIEWCTR", new Point3d(5, 2, 0));
            CoreApplication.SetSystemVariable("VIEWSIZE", 20.0);
            // The database named, and its job by default.
            LoaderTests.Run("NEW\nMAPDBCONNECT\n" + enterpriseFile + "\n\n");
            drawing = CoreApplication.DocumentManager.MdiActiveDocument;
            enterprise = (EnterpriseApplication)TopobaseLoader.DocumentManager.EnterpriseApplication;

            // The enterprise graphics: the workspace's display model drawn, each feature an entity of its layer.
            IGraphicsGenerator generator = enterprise.Services.GetService<IGraphicsGenerator>();
            generator.DisplayModel = DefaultDisplayModelCreator.Create(generator.Settings, enterprise.Workspace);
            generator.ShowProgressBar = false;
            generator.DrawMapToDwg(generator.DisplayModel.Maps[0], drawing);
            return enterpriseFile;
        }

        [Fact]
        public void WorkingOnlineAgainTakesTheOfflineDrawingBackToTheWorkspaceLastNamed() => HostDomain.Run(typeof(EditSetTests), nameof(OfflineInHost));

        private static void OfflineInHost()
        {
            ConnectAndDraw(out CadDocument drawing, out _);
            LoaderTests.Run("IMWORKOFFLINE\n");
            Assert.Null(TopobaseLoader.DocumentManager.EnterpriseApplication);
            Assert.IsType<EmbeddedApplication>(TopobaseLoader.DocumentManager.GetApplication(drawing));

            LoaderTests.Run("IMWORKONLINE\n");
            Assert.Same(drawing, CoreApplication.DocumentManager.MdiActiveDocument);
            Assert.IsType<EnterpriseApplication>(TopobaseLoader.DocumentManager.GetApplication(drawing));
            LoaderTests.Run("CLOSE\nMAPDBDISCONNECT\n");
        }

        private static string Names(Autodesk.Map.IM.Data.Provider.ConnectionIdentifier identifier)
        {
            return (string)LoaderTests.Execute(((Autodesk.Map.IM.Data.Provider.ConnectionIdentifier.SQLite)identifier).FileName, "SELECT GROUP_CONCAT(NAME) FROM PIPE");
        }
    }
}
