/*
 * Builds the Town workspace used by the display model tests. It writes the schema into a new
 * SQLite file in a unique temp folder and starts an application on an in-memory system database.
 * It then opens the workspace, adds and checks in the document, opens it, and points the settings'
 * repository at a subfolder. Tests read the application, document and settings from the fixture
 * and look up feature classes by name. Dispose disposes the application.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Autodesk.Map.IM.Data;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.DisplayModelManagement
{
    /// <summary>
    /// A started application with the workspace "Town": one document whose meta table lists a line,
    /// an area, a point and a label class (two of them under topics), a compound class and an
    /// intersection's error class; a repository folder; and an open drawing, as the host has one.
    /// </summary>
    internal sealed class TownFixture : IDisposable
    {
        /// <summary>
        /// Only ROAD and POLE share a topic; PARCEL_LBL, NETWORK and ROAD_T1_TSER have NULL topic
        /// fields. Each class has a table with FID and GEOM, and ROAD and PARCEL_LBL also carry the
        /// NAME and LABEL_TEXT columns that the tests use.
        /// </summary>
        private const string Schema = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line', 'TRAFFIC', 'Traffic network'), (2, 'PARCEL', 'Area', 'CADASTRE', 'Cadastre'),
  (3, 'POLE', 'Point', 'TRAFFIC', 'Traffic network'), (4, 'PARCEL_LBL', 'Label', NULL, NULL), (5, 'NETWORK', 'Compound', NULL, NULL),
  (6, 'ROAD_T1_TSER', 'Line', NULL, NULL);
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE POLE (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE PARCEL_LBL (FID INTEGER PRIMARY KEY, LABEL_TEXT TEXT, ORIENTATION REAL, GEOM GEOMETRY);
CREATE TABLE NETWORK (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE ROAD_T1_TSER (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);";

        public TownFixture()
        {
            // The GUID in the folder name keeps the files of separate fixtures apart.
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "town" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(Folder, "Town.sqlite");
            // The connection is disposed before the application registers and opens the same file.
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = Schema;
                    // The whole multi-statement schema runs as one command.
                    command.ExecuteNonQuery();
                }
            }
            // ":memory:" keeps the system tables in memory for the life of this connection.
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            // An empty array passes no plug-in assemblies.
            Application = new EnterpriseApplication(sysConnection, new Assembly[0]);
            Application.OpenWorkspace("Town");
            // The document is registered under the workspace name, pointing at the file written
            // above.
            sysConnection.Documents.Add("Town", new SQLite { FileName = file });
            Application.Documents.CheckIn("Town");
            Document = Application.Documents.Open("Town");
            Settings = Application.Services.GetService<ISettings>();
            // The repository folder is created inside the fixture folder, and its full path is
            // stored in the settings.
            Settings.RepositoryPath = Directory.CreateDirectory(Path.Combine(Folder, "Repository")).FullName;
            // A drawing is added only when the host has no active one.
            if (CadApplication.DocumentManager.MdiActiveDocument == null)
                CadApplication.DocumentManager.Add(null);
        }

        public string Folder { get; }

        public EnterpriseApplication Application { get; }

        public Document Document { get; }

        public ISettings Settings { get; }

        /// <summary>
        /// Reads through the settings, so it reflects any later change to RepositoryPath.
        /// </summary>
        public string RepositoryPath => Settings.RepositoryPath;

        public IDisplayModelRepository CreateRepository() => DisplayModelsRepositoryFactory.Create(Settings);

        /// <summary>
        /// Looks up by class name in the open document's connection, e.g. "POLE".
        /// </summary>
        public FeatureClass FeatureClass(string name) => Document.Connection.FeatureClasses[name];

        public void Dispose()
        {
            Application.Dispose();
        }
    }
}
