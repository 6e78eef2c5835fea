using System;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Gis.Map.Platform.Interop;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.FeatureServiceListener;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using OSGeo.MapGuide;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using CadDocument = Autodesk.AutoCAD.ApplicationServices.Document;
using SysConnection = Autodesk.Map.IM.Data.Sys.SysConnection;

namespace Tests.FeatureListener
{
    /// <summary>
    /// The framework started with part 026's plug-in on the workspace "Town" in a new drawing: one document with a road
    /// (line) class holding roads 1 and 2, a pole (point) class with an orientation column and a compound class; its
    /// job "Live" selected, and its database connected to the drawing as a model-based feature source, as the loader
    /// does.
    /// </summary>
    internal sealed class TownListener : IDisposable
    {
        private const string Schema = @"
CREATE TABLE TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT);
INSERT INTO TB_DICTIONARY VALUES (1, 'ROAD', 'Line'), (2, 'POLE', 'Point'), (3, 'NETWORK', 'CompoundLine');
CREATE TABLE ROAD (FID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);
INSERT INTO ROAD VALUES (1, 'Main', 'LINESTRING (0 0, 10 0)'), (2, 'Hill', 'LINESTRING (0 5, 10 5)');
CREATE TABLE POLE (FID INTEGER PRIMARY KEY, ORIENTATION REAL, GEOM GEOMETRY);
CREATE TABLE NETWORK (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE TB_JOB (ID INTEGER PRIMARY KEY, NAME TEXT, FINAL_STATE INTEGER);
INSERT INTO TB_JOB VALUES (1, 'Live', 0);";

        public TownListener(Product product = Product.Genuine)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fsl" + Guid.NewGuid().ToString("N"))).FullName;
            string file = Path.Combine(folder, "Town.sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                }
            }
            ProductInfo.SetCurrentlyRunningProduct(product);
            Drawing = CadApplication.DocumentManager.Add(null);
            var sysConnection = new SysConnection(new SQLite { FileName = ":memory:" });
            Application = new EnterpriseApplication(sysConnection, new[] { typeof(ListenerPlugIn).Assembly });
            Application.OpenWorkspace("Town");
            sysConnection.Documents.Add("Town", new SQLite { FileName = file });
            Application.Documents.CheckIn("Town");
            Document = Application.Documents.Open("Town");
            Connection.Jobs.Selected = Connection.Jobs[1];
            Connection.DocumentName = "Town";
            GwsDataConnect.ConnectFeatureSource(Connection, true);
            FeatureSourceId = new MgResourceIdentifier(Connection.FeatureSource);
        }

        public CadDocument Drawing { get; }

        public EnterpriseApplication Application { get; }

        public Document Document { get; }

        public TBConnection Connection => Document.Connection;

        /// <summary>The feature source the drawing shows the document's data through.</summary>
        public MgResourceIdentifier FeatureSourceId { get; }

        public static AcMapFeatureService FeatureService => (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);

        public static AcMapEditingService Editing => AcMapEditingService.GetInstance();

        public FeatureClass Class(string name) => Connection.FeatureClasses[name];

        /// <summary>A map feature of the road class: its FID, name and line through the points (x, y pairs).</summary>
        public static AcMapFeature Road(long fid, string name, params double[] line)
        {
            var coordinates = Enumerable.Range(0, line.Length / 2).Select(i => new MgCoordinate(line[2 * i], line[2 * i + 1]));
            var properties = new MgPropertyCollection
            {
                new MgInt64Property("FID", fid),
                new MgStringProperty("NAME", name),
                new MgGeometryProperty("GEOM", new MgAgfReaderWriter().Write(new MgLineString(coordinates))),
            };
            return new AcMapFeature(new MgClassDefinition("Default:ROAD"), properties, "FID");
        }

        /// <summary>A map feature of the class with only its FID.</summary>
        public static AcMapFeature Feature(string className, long fid)
        {
            return new AcMapFeature(new MgClassDefinition("Default:" + className), new MgPropertyCollection { new MgInt64Property("FID", fid) }, "FID");
        }

        /// <summary>A layer of the class on the drawing's map that shows the document's feature source.</summary>
        public AcMapLayer Layer(string className)
        {
            var layer = new AcMapLayer(className, new MgResourceIdentifier("Library://" + className + ".LayerDefinition"), FeatureSourceId.ToString(), "Default:" + className);
            AcMapMap.GetMap(Drawing.Database).GetLayers().Add(layer);
            return layer;
        }

        /// <summary>A selection of the layer's entities of the roads of the ids; a road the database lacks is drawn as a polyline on the layer first.</summary>
        public SelectionSet DrawRoads(AcMapLayer layer, params long[] fids)
        {
            var selected = new System.Collections.Generic.List<SelectedObject>();
            foreach (long fid in fids)
            {
                ObjectId id;
                if (!layer.FeatureEntities.TryGetValue(fid, out id))
                {
                    var polyline = new Polyline();
                    polyline.AddVertexAt(0, new Point2d(0, fid), 0, 0, 0);
                    polyline.AddVertexAt(1, new Point2d(10, fid), 0, 0, 0);
                    layer.FeatureEntities[fid] = id = Drawing.Database.AddDBObject(polyline);
                }
                selected.Add(new SelectedObject(id, null));
            }
            return new SelectionSet(selected);
        }

        public static AcMapSelection MapSelection(SelectionSet selection) => AcMapFeatureEntityService.GetSelection(selection);

        /// <summary>The names of the roads the database holds, by FID.</summary>
        public string[] RoadNames()
        {
            using (IDbCommand command = Connection.CreateCommand())
            {
                command.CommandText = "SELECT FID, NAME FROM ROAD ORDER BY FID";
                using (IDataReader reader = command.ExecuteReader())
                {
                    var names = new System.Collections.Generic.List<string>();
                    while (reader.Read())
                        names.Add(reader.GetInt64(0) + " " + reader.GetString(1));
                    return names.ToArray();
                }
            }
        }

        public void Dispose()
        {
            Application.Dispose();
            ProductInfo.SetCurrentlyRunningProduct(Product.Genuine);
        }
    }
}
