// Stand-in for the map display manager's map list.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class MapManager
    {
    }
}
