/*
 * Each test hands a private static method to HostDomain.Run so it runs inside the shared host
 * domain; that method calls Start to load the loader and the command bridge, then drives the host
 * by feeding command text to Run and reading what the host printed. EmbeddedDrawing builds the
 * input drawings by compressing a fresh SQLite database into a new drawing's records under
 * DatabaseId. Execute, Query and Unpack read the databases back to check what the commands did.
 * The start-and-quit test builds a domain of its own, because quitting ends the loader for the
 * whole process.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.IDM.AutoCADEmbedded;
using Autodesk.IDM.Embedded.Schema;
using Autodesk.Map.IM.CommandRegistry.AutoCAD;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Loader;
using Autodesk.Map.IM.Services;
using ManagedInternal.ErrorStackWrapper;
using OSGeo.MapGuide;
using Xunit;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Host = CadHost.Host;

namespace Tests.Loader
{
    /// <summary>
    /// The loader (028) as the host starts it, with the command bridge (039) after it: drawings holding SQLite
    /// databases are opened, edited and saved through the host's commands.
    /// </summary>
    public class LoaderTests
    {
        /// <summary>
        /// Used three times: as the SQLite file name, as the id the compressed database is written
        /// under, and as the schema entry's id. Unpack reads the database back under the same id,
        /// so all three have to match.
        /// </summary>
        internal const string DatabaseId = "Net.sqlite";

        /// <summary>The loader and the bridge loaded into the host, as its settings list them; the framework's plug-ins of 012 and 039.</summary>
        internal static void Start()
        {
            StartSettings.PlugIns = "Autodesk.Map.IM.Display.GraphicsGeneration.dll;Autodesk.Map.IM.CommandRegistry.AutoCAD.dll";
            // The loader's assembly is loaded first and the bridge second, as the class summary
            // describes.
            Host.Load(typeof(TopobaseExtension).Assembly);
            Host.Load(typeof(Commands).Assembly);
        }

        /// <summary>
        /// Each "\n" in the input ends one command or one answer, and an empty line takes the
        /// prompt's default. For example, "OPEN\n" + drawing + "\n\n" opens the drawing and then
        /// accepts the default job. Everything the host writes during the run is captured and
        /// returned as one string.
        /// </summary>
        internal static string Run(string input)
        {
            var output = new StringWriter();
            Host.Out = output;
            try
            {
                Host.Run(new StringReader(input));
            }
            finally
            {
                // Restored in finally so that a command that throws does not leave the host
                // writing into a discarded writer.
                Host.Out = Console.Out;
            }
            return output.ToString();
        }

        /// <summary>A drawing file holding one SQLite database (a PIPE class with the given names) in its records.</summary>
        internal static string EmbeddedDrawing(params string[] pipes)
        {
            // Each call gets a new folder named by a GUID, so drawings and databases from
            // different calls never share paths. Callers put extra files beside the drawing by
            // using this folder.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "loader" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, DatabaseId);
            // FIDs follow the order of the arguments: ("Main street", "Harbour") gives FID 1 Main
            // street and FID 2 Harbour. The pipes have no geometry, and job 7 is the only job, not
            // final. With no arguments the PIPE table is empty.
            Execute(file, "CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);" +
                          "INSERT INTO TB_DICTIONARY VALUES (1, 'PIPE', 'Line');" +
                          "CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);" +
                          "CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER); INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);" +
                          string.Concat(pipes.Select((name, i) => $"INSERT INTO PIPE (FID, NAME) VALUES ({i + 1}, '{name}');")));
            // A default drawing that is not tied to any open document. The database is packed into
            // it and then it is saved to disk.
            var database = new Database(true, true);
            var writer = new AutoCADFileWriter(database);
            writer.CompressAndWriteSqLiteDatabase(DatabaseId, file);
            var schema = new EmbeddedDrawingFiles();
            // Lists the packed database in the embedded schema under the same id it was compressed
            // with.
            schema.AddDatabase(new EmbeddedDrawingFilesDatabase { Id = DatabaseId });
            writer.WriteEmbeddedSchema(schema);
            string drawing = Path.Combine(folder, "Net.dwg");
            database.SaveAs(drawing, DwgVersion.AC1027);
            return drawing;
        }

        /// <summary>
        /// Opens a new connection on each call and works on a file that does not exist yet, as
        /// EmbeddedDrawing relies on. ExecuteScalar returns the first column of the first row, or
        /// null when no rows come back, so a script of only CREATE and INSERT statements returns
        /// null.
        /// </summary>
        internal static object Execute(string file, string sql)
        {
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    return command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Unlike Execute, this runs on a connection the caller already holds, such as the loader's
        /// own connection to its unpacked copy.
        /// </summary>
        private static object Query(TBConnection connection, string sql)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        /// <summary>The database a saved drawing file holds, unpacked to a file of its own.</summary>
        private static string Unpack(string drawing)
        {
            // A GUID name in the drawing's folder, so repeated unpacks never overwrite one
            // another.
            string file = Path.Combine(Path.GetDirectoryName(drawing), Guid.NewGuid().ToString("N") + ".sqlite");
            // An empty database, with no default drawing, that the saved file is read into.
            var database = new Database(false, true);
            database.ReadDwgFile(drawing, FileShare.Read, false, null);
            new AutoCADFileReader(database).ReadAndDecompressSqLiteDatabase(DatabaseId, file, null);
            return file;
        }

        [Fact]
        public void OpeningADrawingUnpacksItsDatabaseIntoAnEmbeddedApplication() => HostDomain.Run(typeof(LoaderTests), nameof(OpeningADrawingUnpacksItsDatabaseIntoAnEmbeddedApplicationInHost));

        private static void OpeningADrawingUnpacksItsDatabaseIntoAnEmbeddedApplicationInHost()
        {
            Start();
            string drawing = EmbeddedDrawing("Main street", "Harbour");
            // Its job asked for, the one there is by default.
            Assert.Contains("(7 Survey 7) <7>:", Run("OPEN\n" + drawing + "\n\n"));
            CadDocument document = CoreApplication.DocumentManager.MdiActiveDocument;
            IDMDocument idm = TopobaseLoader.DocumentManager.GetIDMDocument(document);
            Assert.IsType<EmbeddedApplication>(idm.Application);
            TBConnection connection = idm.Documents.Single().TBConnection;
            // Job 7 is selected because the empty answer to the prompt took its default.
            Assert.Equal(7, connection.Jobs.Selected.ID);
            Assert.Equal(2L, Convert.ToInt64(Query(connection, "SELECT COUNT(*) FROM PIPE")));
            // The connection points at an unpacked copy of the database, not at the drawing file.
            Assert.NotEqual(drawing, ((SQLite)connection.Identifier).FileName);
            Assert.False(string.IsNullOrEmpty(connection.FeatureSource));
            Run("CLOSE\n");
            Assert.False(TopobaseLoader.DocumentManager.Contains(document));
        }

        [Fact]
        public void MapDbConnectConnectsTheFeatureSourceAndAsksForTheJob() => HostDomain.Run(typeof(LoaderTests), nameof(MapDbConnectConnectsTheFeatureSourceAndAsksForTheJobInHost));

        private static void MapDbConnectConnectsTheFeatureSourceAndAsksForTheJobInHost()
        {
            Start();
            string file = Path.Combine(Path.GetTempPath(), "Water" + Guid.NewGuid().ToString("N") + ".sqlite");
            // Job 3 is in a final state, so only 7 and 9 can be the first default.
            Execute(file, "CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER); INSERT INTO TB_JOB VALUES (3, 'Done', 1), (7, 'Survey', 0), (9, 'Repair', 0);");
            // The first job not in a final state by default, then the one answered, which is the default when connected again.
            foreach (string[] answerAndJob in new[] { new[] { "", "7" }, new[] { "9", "9" }, new[] { "", "9" } })
            {
                // All three jobs are listed, the final one too; only the prefix is checked because
                // the default in angle brackets changes from one round to the next.
                Assert.Contains("(3 Done, 7 Survey, 9 Repair) <", Run("NEW\nMAPDBCONNECT\n" + file + "\n" + answerAndJob[0] + "\n"));
                TBConnection water = TopobaseLoader.DocumentManager.EnterpriseApplication.Documents.Active.Connection;
                Assert.Equal(answerAndJob[1], water.Jobs.Selected.ID.ToString());
                Assert.False(string.IsNullOrEmpty(water.FeatureSource));
                // Each round disconnects, so the next NEW and MAPDBCONNECT start afresh while the
                // remembered job carries over.
                Run("CLOSE\nMAPDBDISCONNECT\n");
            }
        }

        [Fact]
        public void SavingADrawingPacksItsEditedDatabaseBackIntoIt() => HostDomain.Run(typeof(LoaderTests), nameof(SavingADrawingPacksItsEditedDatabaseBackIntoItInHost));

        private static void SavingADrawingPacksItsEditedDatabaseBackIntoItInHost()
        {
            Start();
            string drawing = EmbeddedDrawing("Main street", "Harbour");
            Run("OPEN\n" + drawing + "\n");
            CadDocument document = CoreApplication.DocumentManager.MdiActiveDocument;
            TBConnection connection = TopobaseLoader.DocumentManager.GetIDMDocument(document).Documents.Single().TBConnection;
            int refreshes = AcMapMap.ScreenRefreshCount;
            connection.FeatureClasses["PIPE"].DeleteFeatures(new long[] { 1 });
            // Deleting one feature causes exactly one screen refresh.
            Assert.Equal(refreshes + 1, AcMapMap.ScreenRefreshCount);
            // Bit 1 of DBMOD marks the drawing's database as modified, so QSAVE has something to
            // write.
            Assert.NotEqual(0, document.Database.Dbmod & 1);
            Run("QSAVE\nCLOSE\n");
            // Unpacks the database from the saved file, so the check reads what QSAVE packed: FID
            // 1 deleted leaves only Harbour.
            string saved = Unpack(drawing);
            Assert.Equal("Harbour", Execute(saved, "SELECT GROUP_CONCAT(NAME) FROM PIPE"));
        }

        [Fact]
        public void ClosingADrawingKeepsTheDatabaseFileItNamesBesideItsEmbeddedOne() => HostDomain.Run(typeof(LoaderTests), nameof(ClosingADrawingKeepsTheDatabaseFileItNamesBesideItsEmbeddedOneInHost));

        private static void ClosingADrawingKeepsTheDatabaseFileItNamesBesideItsEmbeddedOneInHost()
        {
            Start();
            string drawing = EmbeddedDrawing("Main street");
            string file = Path.Combine(Path.GetDirectoryName(drawing), "Water.sqlite");
            Execute(file, "CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, NAME TEXT); INSERT INTO PIPE (NAME) VALUES ('Harbour');");
            var database = new Database(false, true);
            database.ReadDwgFile(drawing, FileShare.Read, false, null);
            EmbeddedDrawingFiles schema = new AutoCADFileReader(database).ReadEmbeddedSchema();
            // A second entry that names an outside file through Uri instead of a packed database;
            // the schema is written back and the drawing saved before it is opened.
            schema.AddDatabase(new EmbeddedDrawingFilesDatabase { Id = "Water", Uri = file });
            new AutoCADFileWriter(database).WriteEmbeddedSchema(schema);
            database.SaveAs(drawing, DwgVersion.AC1027);

            // The extra empty lines accept the defaults of the prompts that come after OPEN.
            Run("OPEN\n" + drawing + "\n\n\n");
            CadDocument document = CoreApplication.DocumentManager.MdiActiveDocument;
            Assert.Contains(file, TopobaseLoader.DocumentManager.GetIDMDocument(document).Documents.Select(d => ((SQLite)d.ConnectionIdentifier).FileName));
            Run("CLOSE\n");
            // The file the drawing names by Uri outlives CLOSE, with its row unchanged.
            Assert.True(File.Exists(file));
            Assert.Equal("Harbour", Execute(file, "SELECT NAME FROM PIPE"));
        }

        [Fact]
        public void TheHostStartsTheLoaderOnTheOpenDrawingAndItsQuitReleasesTheDatabases()
        {
            // A host of its own (an application domain), since quitting ends the loader for the process.
            AppDomain domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The path crosses to the new domain as domain data, because the callback takes no
                // arguments.
                domain.SetData("drawing", EmbeddedDrawing("Main street"));
                domain.DoCallBack(StartAndQuit);
                Assert.Equal("EmbeddedApplication, registry follows it, unpacked", domain.GetData("started"));
                Assert.Equal("no document manager, unpacked file removed", domain.GetData("quit"));
            }
            finally
            {
                // Unloaded in finally, so the quit host does not live on even when an assertion
                // fails.
                AppDomain.Unload(domain);
            }
        }

        private static void StartAndQuit()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            // The drawing is opened before Start, so the loader starts on a drawing that is
            // already open.
            CoreApplication.DocumentManager.Open((string)domain.GetData("drawing"));
            Start();
            Autodesk.Map.IM.Forms.Application application = TopobaseLoader.DocumentManager.GetApplication(CoreApplication.DocumentManager.MdiActiveDocument);
            string unpacked = ((SQLite)application.Documents.Active.Connection.Identifier).FileName;
            // Findings go back as strings built in the host's domain and are compared by the test
            // in the calling domain.
            domain.SetData("started", application.GetType().Name
                + (ServiceRegistry.GlobalServices.GetService<IRegistryService>().Active == application.Services ? ", registry follows it" : "")
                + (File.Exists(unpacked) ? ", unpacked" : ""));
            Host.Quit();
            domain.SetData("quit", (TopobaseLoader.DocumentManager == null ? "no document manager" : "document manager")
                + (File.Exists(unpacked) ? ", unpacked file kept" : ", unpacked file removed"));
        }

        [Fact]
        public void AnIndustryModelLayerKeepsTheMapOnlineAndItsEditSetUnsaved() => HostDomain.Run(typeof(LoaderTests), nameof(AnIndustryModelLayerKeepsTheMapOnlineAndItsEditSetUnsavedInHost));

        private static void AnIndustryModelLayerKeepsTheMapOnlineAndItsEditSetUnsavedInHost()
        {
            Start();
            Run("OPEN\n" + EmbeddedDrawing("Main street") + "\n");
            CadDocument document = CoreApplication.DocumentManager.MdiActiveDocument;
            TBConnection connection = TopobaseLoader.DocumentManager.GetIDMDocument(document).Documents.Single().TBConnection;
            AcMapMap map = AcMapMap.GetMap(document.Database);
            // The layer uses the connection's own feature source, which makes it a layer based on
            // the industry model.
            var layer = new AcMapLayer("PIPE", new MgResourceIdentifier("Library://PIPE.LayerDefinition"), connection.FeatureSource, "Default:PIPE");
            map.GetLayers().Add(layer);
            Assert.False(map.SetOffline(true));
            Assert.Equal("Layers based on an industry model cannot be taken offline.", ErrorStack.Entries.Peek());
            Assert.False(map.SaveEditSet(layer));
            // Once that layer is removed, the same map can go offline.
            map.GetLayers().Remove(layer);
            Assert.True(map.SetOffline(true));
            Run("CLOSE\n");
        }

        [Fact]
        public void ADrawingWithoutDatabasesGetsNoApplication() => HostDomain.Run(typeof(LoaderTests), nameof(ADrawingWithoutDatabasesGetsNoApplicationInHost));

        private static void ADrawingWithoutDatabasesGetsNoApplicationInHost()
        {
            Start();
            // A new drawing holds no embedded schema, so the loader attaches nothing to it.
            Run("NEW\n");
            CadDocument document = CoreApplication.DocumentManager.MdiActiveDocument;
            Assert.Null(TopobaseLoader.DocumentManager.GetApplication(document));
            Assert.False(IDMDocumentManager.IsIDMDocument(document));
            Run("CLOSE\n");
        }
    }
}
