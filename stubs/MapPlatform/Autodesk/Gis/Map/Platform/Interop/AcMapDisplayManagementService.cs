// Stand-in for the map platform's display management service: whether the host draws enhanced (composite) styles (this host draws standard ones), and the display map object each map has in its drawing.
namespace Autodesk.Gis.Map.Platform.Interop
{
    public static class AcMapDisplayManagementService
    {
        public static bool IsEnhancedMode() => false;

        private static readonly System.Collections.Generic.Dictionary<AcMapMap, Autodesk.AutoCAD.DatabaseServices.ObjectId> displayMaps = new System.Collections.Generic.Dictionary<AcMapMap, Autodesk.AutoCAD.DatabaseServices.ObjectId>();

        /// <summary>The display map object of the map, put in the map's drawing when first asked for.</summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetDMMapFromMap(AcMapMap map)
        {
            lock (displayMaps)
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectId id;
                if (!displayMaps.TryGetValue(map, out id))
                    displayMaps.Add(map, id = map.Database.AddDBObject(new Autodesk.AutoCAD.DatabaseServices.DBObject()));
                return id;
            }
        }
    }
}
