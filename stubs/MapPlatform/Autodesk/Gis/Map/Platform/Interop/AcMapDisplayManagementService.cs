// Stand-in for the map platform's display management service: whether the host draws enhanced (composite) styles (this host draws standard ones), and the display management map each map has in its drawing.
namespace Autodesk.Gis.Map.Platform.Interop
{
    public static class AcMapDisplayManagementService
    {
        public static bool IsEnhancedMode() => false;

        /// <summary>The map's display management map (an object of the map's drawing, made when first asked for).</summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetDMMapFromMap(AcMapMap map)
        {
            if (map.DisplayManagementMapId.IsNull && map.Database != null)
                map.DisplayManagementMapId = map.Database.AddDBObject(new DisplayManagement.Map(map));
            return map.DisplayManagementMapId;
        }
    }
}
