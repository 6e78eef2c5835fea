/*
 * Prepares the map connector tests. It writes a SQLite file with four tables, one feature in each,
 * and a view listed as a class of its own. It starts the application with the map connector's
 * assembly as its plug-in and opens the Net document. It then adds a new drawing and takes the map
 * interface's handle for the document's connection. Tests use the helpers to queue answers to
 * drawing prompts, add polylines to the drawing's database and add map layers for classes. The
 * first AddLayer call connects the data store as a feature source; later calls reuse that
 * connection.
 */
using System;
using System.Data;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.MapConnector;
using OSGeo.MapGuide;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.MapConnector
{
    /// <summary>
    /// An application started with the map connector's plug-ins and the open document "Net" (pipes, a view of them, valves,
    /// ducts and zones, one feature each), and a new active drawing.
    /// </summary>
    internal sealed class NetFixture : IDisposable
    {
        /// <summary>
        /// PIPE_VIEW selects everything from PIPE and is listed as a separate Line class. Geometry
        /// values are inserted as WKT strings with FIDs 1 to 4 across the tables.
        /// </summary>
        private const string Schema = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'PIPE', 'Line'), (2, 'VALVE', 'Point'), (3, 'PIPE_VIEW', 'Line'), (4, 'DUCT', 'Line'), (5, 'ZONE', 'Area');
CREATE TABLE PIPE (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE VALVE (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE DUCT (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE ZONE (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE VIEW PIPE_VIEW AS SELECT * FROM PIPE;
INSERT INTO PIPE VALUES (1, 'LINESTRING (0 0, 10 0, 10 10)');
INSERT INTO VALVE VALUES (2, 'POINT (5 5)');
INSERT INTO DUCT VALUES (3, 'LINESTRING (0 5, 20 5)');
INSERT INTO ZONE VALUES (4, 'POLYGON ((0 0, 30 0, 30 30, 0 0))');";

        /// <summary>
        /// Set by the first AddLayer, so later layers skip the feature source connection.
        /// </summary>
        private bool featureSourceConnected;

        public NetFixture()
        {
            // A GUID in the file name keeps separate fixtures apart.
            string file = Path.Combine(Path.GetTempPath(), "net" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                }
            }
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            // The map connector's assembly is the only plug-in assembly passed; the cast of
            // MapInterface below expects a MapGWSInterface.
            Application = new EnterpriseApplication(sysConnection, new[] { typeof(MapGWSInterface).Assembly });
            Application.OpenWorkspace("Net");
            sysConnection.Documents.Add("Net", new SQLite { FileName = file });
            Application.Documents.CheckIn("Net");
            Application.Documents.Open("Net");
            // A new drawing is added here in every case and kept as the fixture's drawing.
            Drawing = CadApplication.DocumentManager.Add(null);
            MapInterface = (MapGWSInterface)Application.MapInterface;
            // Connection reads the documents' active entry, so the handle belongs to that
            // document's connection.
            Handle = MapInterface.GetConnectionHandle(Connection);
        }

        public EnterpriseApplication Application { get; }

        /// <summary>
        /// Read again on each access rather than kept.
        /// </summary>
        public TBConnection Connection => Application.Documents.Active.Connection;

        public Document Drawing { get; }

        public MapGWSInterface MapInterface { get; }

        /// <summary>The map interface's handle of the document's connection.</summary>
        public int Handle { get; }

        public T Service<T>() where T : class => Application.Services.GetService<T>();

        public FeatureClass FeatureClass(string name) => Connection.FeatureClasses[name];

        /// <summary>Queues answers to the next prompts of the drawing.</summary>
        public void Answer(string lines) => Drawing.SendStringToExecute(lines, true, false, false);

        /// <summary>
        /// Adds a two-vertex polyline from (x1,y1) to (x2,y2), with bulge and widths of zero, to
        /// the drawing's database and returns its id.
        /// </summary>
        public ObjectId AddLine(double x1, double y1, double x2, double y2)
        {
            var polyline = new Polyline();
            polyline.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(x1, y1), 0, 0, 0);
            polyline.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(x2, y2), 0, 0, 0);
            return Drawing.Database.AddDBObject(polyline);
        }

        /// <summary>A layer of the drawing's map showing the class of the document's data store.</summary>
        public AcMapLayer AddLayer(string className)
        {
            if (!featureSourceConnected)
            {
                GwsDataConnect.ConnectFeatureSource(Connection, true);
                featureSourceConnected = true;
            }
            var layer = new AcMapLayer(className, new MgResourceIdentifier("Library://" + className + ".LayerDefinition"), Connection.FeatureSource, "Default:" + className);
            // The layer joins the map that belongs to the drawing's database.
            AcMapMap.GetMap(Drawing.Database).GetLayers().Add(layer);
            return layer;
        }

        /// <summary>
        /// Opens the object for read and returns its handle as a string; it is static and needs no
        /// fixture.
        /// </summary>
        public static string HandleOf(ObjectId id) => ((DBObject)id.GetObject(OpenMode.ForRead)).Handle.ToString();

        public void Dispose()
        {
            Application.Dispose();
        }
    }
}
