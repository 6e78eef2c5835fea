// Stand-in for the map platform's map layer: made from a layer definition resource; the drawing entities that show its features (drawn when it is put in a map and on each refresh; the layer counts as drawn from its data file while the drawing is open), its edit set, read-only state, draw order and refreshes.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapLayer : MgLayerBase
    {
        public AcMapLayer(string name, MgResourceIdentifier layerDefinition, string featureSourceId, string featureClassName)
            : base(name, layerDefinition, featureSourceId, featureClassName)
        {
        }

        private MgResourceService resourceService;
        private bool readOnly;
        private int order;
        private Database drawing;

        /// <summary>
        /// A layer of the layer definition stored in the resource service: its feature source (ResourceId), class
        /// (FeatureName) and filter are read from the definition; it is named after the resource.
        /// </summary>
        public static AcMapLayer Create(MgResourceIdentifier layerDefinition, MgResourceService resourceService)
        {
            XElement definition = XDocument.Parse(resourceService.GetResourceContent(layerDefinition).ToString()).Root;
            string Read(string name) => definition.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            return new AcMapLayer(layerDefinition.Name, layerDefinition, Read("ResourceId"), Read("FeatureName"))
            {
                Filter = Read("Filter") ?? string.Empty,
                resourceService = resourceService
            };
        }

        /// <summary>The layer definition document; empty for a layer not made from a stored definition.</summary>
        public string GetLayerDefinitionXML() => resourceService == null ? string.Empty : resourceService.GetResourceContent(LayerDefinition).ToString();

        /// <summary>The edit mode of the layer's features: 0 edits in the drawing, 1 edits the source directly.</summary>
        public int EditMode { get; set; }

        public void SetLayerReadOnly() => readOnly = true;

        /// <summary>How the layer rotates its features' symbols; null until set.</summary>
        public AcMapLayerOrientationProperties OrientationProperties { get; set; }

        public bool IsLayerReadOnly() => readOnly;

        public int GetOrder() => order;

        public void SetOrder(int value) => order = value;

        /// <summary>The geometry property of the feature class that the layer draws.</summary>
        public string GeometryPropertyName { get; set; }

        /// <summary>The identity property of the class the layer draws, which its feature ids are values of.</summary>
        public string IdentityPropertyName { get; private set; } = "FID";

        /// <summary>The entity drawn for each shown feature, by feature id.</summary>
        public IDictionary<long, ObjectId> FeatureEntities { get; } = new Dictionary<long, ObjectId>();

        /// <summary>The ids of the features checked out for editing.</summary>
        public ICollection<long> EditSet { get; } = new HashSet<long>();

        /// <summary>Number of times the layer was redrawn from its source.</summary>
        public int RefreshCount { get; private set; }

        public void ForceRefresh()
        {
            RefreshCount++;
            Draw(drawing);
        }

        /// <summary>
        /// Draws the layer's features into the drawing's model space (none when null) in place of those drawn before:
        /// each feature of its class that meets its filter becomes one entity of its geometry (WKT text) on the drawing
        /// layer of the layer's name: a point, or a polyline through a line's vertices or a closed one around an area's outer ring.
        /// </summary>
        internal void Draw(Database database)
        {
            foreach (ObjectId entity in FeatureEntities.Values)
                entity.GetObject(OpenMode.ForWrite).Erase();
            FeatureEntities.Clear();
            drawing = database;
            SetDrawnFrom(null, null);
            if (database == null || string.IsNullOrEmpty(FeatureSourceId))
                return;
            var service = (AcMapFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
            var modelSpace = (BlockTableRecord)((BlockTable)database.BlockTableId.GetObject(OpenMode.ForRead))[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite);
            IFeatureReader reader;
            try
            {
                OSGeo.FDO.Connections.IConnection connection = service.GetFdoConnection(new MgResourceIdentifier(FeatureSourceId));
                var select = (ISelect)connection.CreateCommand(CommandType.CommandType_Select);
                select.SetFeatureClassName(FeatureClassName);
                if (Filter.Length > 0)
                    select.SetFilter(Filter);
                reader = select.Execute();
                // Shown while the drawing is open.
                SetDrawnFrom(connection.ConnectionInfo.ConnectionProperties.GetProperty("File"),
                    () => AutoCAD.ApplicationServices.Core.Application.DocumentManager.Cast<AutoCAD.ApplicationServices.Document>().Any(d => d.Database == database));
            }
            catch (System.Exception ex) when (ex is MgException || ex is OSGeo.FDO.Common.Exception)
            {
                // A layer whose source or class cannot be read stays in the map, showing nothing.
                return;
            }
            OSGeo.FDO.Schema.ClassDefinition definition = reader.GetClassDefinition();
            string geometry = (definition as OSGeo.FDO.Schema.FeatureClass)?.GeometryProperty?.Name;
            // A view has no identity of its own: its features keep the FID of the table it reads.
            string id = IdentityPropertyName = definition.IdentityProperties.Count > 0 ? definition.IdentityProperties[0].Name : "FID";
            while (geometry != null && reader.ReadNext())
            {
                Entity entity = reader.IsNull(geometry) ? null : ToEntity(reader.GetString(geometry));
                if (entity == null)
                    continue;
                entity.Layer = Name;
                FeatureEntities[reader.GetInt64(id)] = modelSpace.AppendEntity(entity);
            }
        }

        /// <summary>The entity of a point, line string or polygon in WKT text; null for other geometries.</summary>
        private static Entity ToEntity(string wkt)
        {
            Match match = Regex.Match(wkt, @"^\s*(POINT|LINESTRING|POLYGON)\s*\(+([^)]*)\)", RegexOptions.IgnoreCase);
            if (!match.Success)
                return null;
            List<Point2d> points = match.Groups[2].Value.Split(',').Select(p => p.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                .Select(p => new Point2d(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture))).ToList();
            if (match.Groups[1].Value.ToUpperInvariant() == "POINT")
                return new DBPoint { Position = new Point3d(points[0].X, points[0].Y, 0.0) };
            // An area's ring is a closed polyline: its last point, the first again, is the closing segment's end.
            var polyline = new Polyline { Closed = match.Groups[1].Value.ToUpperInvariant() == "POLYGON" };
            for (int i = 0; i < points.Count - (polyline.Closed ? 1 : 0); i++)
                polyline.AddVertexAt(i, points[i], 0.0, 0.0, 0.0);
            return polyline;
        }
    }
}
