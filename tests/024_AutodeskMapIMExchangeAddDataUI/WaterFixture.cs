/*
 * Builds a throwaway test environment: two SQLite files in a fresh temp folder, one as the model
 * of the document "Water" and one as an import source, then a started application with a CAD
 * drawing and the model opened in it. The constructor writes both files before starting the
 * application, registers, checks in and opens the model, and only then adds a material domain
 * relation and a pipe topology to the open connection. OpenSource and Column read the source file
 * and model tables back for assertions, and Dispose closes the document before the application.
 */
using System;
using System.Data;
using System.IO;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Exchange.AddData;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Sys;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Application = Autodesk.Map.IM.Forms.Application;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.AddDataUI
{
    /// <summary>
    /// A started desktop application (with the plug-ins of the given assemblies) and the document "Water" open in it and
    /// in the CAD host: pipes (with a material domain and a model name) in a pipe topology, valves, owners; and a source
    /// file of the SQLite provider with pipes and owners.
    /// </summary>
    internal sealed class WaterFixture : IDisposable
    {
        /// <summary>
        /// The MATERIAL_TBD rows are the domain values that the relation added in the constructor
        /// ties to PIPE.MATERIAL; the two pipes meet at (5 5).
        /// </summary>
        private const string Model = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, CAPTION TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'PIPE', 'Line', 'Pipes'), (2, 'VALVE', 'Point', 'Valves'), (3, 'OWNER', 'Attribute', 'Owners');
CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, MATERIAL INTEGER, MODEL_NAME TEXT, GEOM GEOMETRY);
CREATE TABLE VALVE (FID INTEGER PRIMARY KEY, PIPE_ID INTEGER, GEOM GEOMETRY);
CREATE TABLE OWNER (FID INTEGER PRIMARY KEY, NAME TEXT);
CREATE TABLE MATERIAL_TBD (ID INTEGER PRIMARY KEY, VALUE TEXT);
INSERT INTO MATERIAL_TBD VALUES (1, 'Steel'), (2, 'Plastic');
INSERT INTO PIPE (MATERIAL, MODEL_NAME, GEOM) VALUES (1, 'Main', 'LINESTRING (0 0, 5 5)'), (2, 'Service', 'LINESTRING (5 5, 6 9)');
CREATE TABLE spatial_ref_sys (srid INTEGER PRIMARY KEY, srtext TEXT);
INSERT INTO spatial_ref_sys VALUES (1, 'PROJCS[""CH1903.LV03"", GEOGCS[""CH1903""]]');";

        /// <summary>
        /// Source pipes hold material as text codes ('ST', 'PE') where the model holds integer
        /// domain keys, and KIND where the model has MODEL_NAME, so an import must map both
        /// columns.
        /// </summary>
        private const string Source = @"
CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, MATERIAL TEXT, KIND TEXT, GEOM GEOMETRY);
INSERT INTO PIPE (MATERIAL, KIND, GEOM) VALUES ('ST', 'Main', 'LINESTRING (100 200, 110 220)'), ('PE', 'Service', 'LINESTRING (110 220, 130 215)'),
  ('PE', 'Service', 'LINESTRING (130 215, 131 240)');
CREATE TABLE OWNER (FID INTEGER PRIMARY KEY, NAME TEXT);
INSERT INTO OWNER (NAME) VALUES ('City'), ('Utility');
CREATE TABLE spatial_ref_sys (srid INTEGER PRIMARY KEY, srtext TEXT);
INSERT INTO spatial_ref_sys VALUES (4326, 'GEOGCS[""WGS84""]');";

        /// <summary>
        /// Starts the application on the local system connection, loading the plug-ins of the given
        /// assemblies.
        /// </summary>
        public WaterFixture(params System.Reflection.Assembly[] plugInAssemblies)
            : this(() => new Application(LocalSysConnectionManager.Instance.LocalSysConnection, plugInAssemblies))
        {
        }

        /// <summary>The document opened in the application that <paramref name="start"/> starts.</summary>
        public WaterFixture(Func<Application> start)
        {
            // Set before the application is created so that it starts as the desktop product.
            ProductInfo.SetCurrentlyRunningProduct(Product.Desktop);
            // The GUID suffix gives each fixture its own folder, so repeated runs never share
            // files.
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "water" + Guid.NewGuid().ToString("N"))).FullName;
            string model = Path.Combine(Folder, "Water.sqlite");
            Run(model, Model);
            SourceFile = Path.Combine(Folder, "Survey.sqlite");
            Run(SourceFile, Source);
            Application = start();
            // A drawing is added only when the host has no active one.
            if (CadApplication.DocumentManager.MdiActiveDocument == null)
                CadApplication.DocumentManager.Add(null);
            // The document name also gets a GUID suffix, so the loop below finds it again by its
            // "Water" prefix; with several such documents registered, the last one enumerated is
            // used.
            Application.Connection.Documents.Add("Water" + Guid.NewGuid().ToString("N"), new SQLite { FileName = model });
            string name = null;
            foreach (Autodesk.Map.IM.Data.Sys.Document document in Application.Connection.Documents)
                if (document.Name.StartsWith("Water", StringComparison.Ordinal)) name = document.Name;
            Application.Documents.CheckIn(name);
            Document = Application.Documents.Open(name);
            TBConnection connection = Document.Connection;
            connection.DocumentName = name;
            // Marks PIPE.MATERIAL as a domain lookup into MATERIAL_TBD.ID rather than a link
            // between feature classes.
            connection.Relations.Add(new Relation(21, "MATERIAL_TBD", "ID", "PIPE", "MATERIAL", "L") { RelationToDomain = true, RelationBetweenFeatureClasses = false });
            // Built after opening because it takes the PIPE class from the open connection's
            // FeatureClasses.
            var topology = new Autodesk.Map.IM.Data.Doc.Topologies.Topology("Pipes");
            topology.SupportFeatureClasses.Add(connection.FeatureClasses["PIPE"]);
            connection.Topologies.Add(topology);
        }

        public string Folder { get; }

        public string SourceFile { get; }

        public Application Application { get; }

        public Document Document { get; }

        /// <summary>The source file as the file plug-in opens it.</summary>
        public GisFileSource OpenSource()
        {
            var source = new GisFileSource();
            // The provider name selects how the file is read; the source is returned already
            // initialized.
            source.ValidateAndInitialize(SourceFile, "OSGeo.SQLite");
            return source;
        }

        /// <summary>The values of a column of the model's table, by FID.</summary>
        public System.Collections.Generic.List<object> Column(string table, string column)
        {
            var values = new System.Collections.Generic.List<object>();
            using (IDbCommand command = Document.Connection.CreateCommand())
            {
                // Rows come in FID order; for example Column("PIPE", "MODEL_NAME") gives "Main",
                // "Service", and database nulls become null.
                command.CommandText = "SELECT " + column + " FROM " + table + " ORDER BY FID";
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        values.Add(reader.IsDBNull(0) ? null : reader.GetValue(0));
            }
            return values;
        }

        private static void Run(string file, string sql)
        {
            // The provider creates the file; the whole script runs as one ExecuteNonQuery on a
            // connection closed right after.
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Dispose()
        {
            // The document is closed while the application that opened it is still alive.
            Application.Documents.Close(Document.Name);
            Application.Dispose();
        }
    }
}
