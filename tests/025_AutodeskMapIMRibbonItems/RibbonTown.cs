using System;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.RibbonItems
{
    /// <summary>
    /// The framework started in the CAD host's product with part 012's graphics generator, on the workspace "Town": one
    /// job-enabled document with a road (line) and a parcel (area) class, a repository folder, and one open drawing.
    /// </summary>
    internal sealed class RibbonTown : IDisposable
    {
        public RibbonTown()
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rib" + Guid.NewGuid().ToString("N"))).FullName;
            CreateDatabase("Town", @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line', NULL, NULL), (2, 'PARCEL', 'Area', NULL, NULL);
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (7, 'Survey 7', 0);");
            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            SysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            Application = new EnterpriseApplication(SysConnection, new[] { typeof(GraphicGeneratorPlugIn).Assembly });
            Application.OpenWorkspace("Town");
            Settings.RepositoryPath = Directory.CreateDirectory(Path.Combine(Folder, "Repository")).FullName;
            if (CadApplication.DocumentManager.MdiActiveDocument == null)
                CadApplication.DocumentManager.Add(null);
        }

        public string Folder { get; }

        public SysConnection SysConnection { get; }

        public EnterpriseApplication Application { get; }

        public ISettings Settings => Application.Services.GetService<ISettings>();

        public IGraphicsGenerator Generator => Application.Services.GetService<IGraphicsGenerator>();

        /// <summary>Makes an SQLite database in the folder and registers it as a document of the system connection.</summary>
        public string CreateDatabase(string name, string schema)
        {
            string file = Path.Combine(Folder, name + ".sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = schema;
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        /// <summary>Checks in and opens a registered document; it becomes the active one.</summary>
        public Document Open(string name, string file)
        {
            SysConnection.Documents.Add(name, new SQLite { FileName = file });
            Application.Documents.CheckIn(name);
            return Application.Documents.Open(name);
        }

        /// <summary>
        /// Opens the town's document in its job 7 and saves its default display model as /Town/Town.tbdm; returns the
        /// model loaded back.
        /// </summary>
        public IDisplayModel SaveTownModel()
        {
            TBConnection connection = Open("Town", Path.Combine(Folder, "Town.sqlite")).Connection;
            connection.Jobs.Selected = connection.Jobs[7];
            IDisplayModelRepository repository = Generator.DisplayModelRepository;
            repository.SaveAs(DefaultDisplayModelCreator.Create(Settings, Application.Workspace), "/Town/Town.tbdm", true);
            return repository.Load("/Town/Town.tbdm");
        }

        /// <summary>Runs the action with the host's command line written to a string, which is returned.</summary>
        public static string CommandLine(Action action)
        {
            var output = new StringWriter();
            TextWriter saved = CadHost.Host.Out;
            CadHost.Host.Out = output;
            try
            {
                action();
            }
            finally
            {
                CadHost.Host.Out = saved;
            }
            return output.ToString();
        }

        /// <summary>Runs the action with the host's file dialogs off (FILEDIA 0), as scripts run.</summary>
        public static void Scripted(Action action)
        {
            CadApplication.SetSystemVariable("FILEDIA", 0);
            try
            {
                action();
            }
            finally
            {
                CadApplication.SetSystemVariable("FILEDIA", 1);
            }
        }

        public void Dispose()
        {
            Generator?.DocumentManager.CloseAllDocuments(false);
            Application.Dispose();
        }
    }
}
