// Stand-in for the display manager's map list of a drawing: its current map is the one of the drawing's current map.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Interop;

namespace Autodesk.Gis.Map.DisplayManagement
{
    public class MapManager : DBObject
    {
        public ObjectId CurrentMapId => AcMapDisplayManagementService.GetDMMapFromMap(AcMapMapManagementService.GetInstance(Database).CurrentMap);
    }
}
