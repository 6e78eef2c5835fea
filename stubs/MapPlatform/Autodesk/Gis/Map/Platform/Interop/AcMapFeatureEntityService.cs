// Stand-in for the map platform's feature entity service: which map features the selected drawing entities show.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Interop
{
    public static class AcMapFeatureEntityService
    {
        /// <summary>The features of the current map's layers whose entities are in the selection.</summary>
        public static AcMapSelection GetSelection(SelectionSet selectionSet)
        {
            var selection = new AcMapSelection();
            AcMapMap map = AcMapMap.GetCurrentMap();
            if (map == null)
                return selection;
            ObjectId[] ids = selectionSet.GetObjectIds();
            foreach (AcMapLayer layer in map.GetLayers().OfType<AcMapLayer>())
            {
                List<long> features = layer.FeatureEntities.Where(f => ids.Contains(f.Value)).Select(f => f.Key).ToList();
                if (features.Count > 0)
                    selection.Add(layer, features);
            }
            return selection;
        }

        /// <summary>The geometry of the entity that shows a feature: a point, or a polyline as a line string (a polygon when it is closed or ends where it starts); else null.</summary>
        internal static MgGeometry GetGeometry(ObjectId entity)
        {
            DBObject dbObject = entity.GetObject(OpenMode.ForRead);
            var point = dbObject as DBPoint;
            if (point != null)
                return new MgPoint(new MgCoordinate(point.Position.X, point.Position.Y));
            var polyline = dbObject as Polyline;
            if (polyline == null || polyline.NumberOfVertices == 0)
                return null;
            List<MgCoordinate> coordinates = Enumerable.Range(0, polyline.NumberOfVertices)
                .Select(i => new MgCoordinate(polyline.GetPoint3dAt(i).X, polyline.GetPoint3dAt(i).Y)).ToList();
            if (polyline.Closed)
                coordinates.Add(coordinates[0]);
            MgCoordinate first = coordinates[0], last = coordinates[coordinates.Count - 1];
            return coordinates.Count > 3 && first.X == last.X && first.Y == last.Y ? (MgGeometry)new MgPolygon(coordinates) : new MgLineString(coordinates);
        }
    }
}
