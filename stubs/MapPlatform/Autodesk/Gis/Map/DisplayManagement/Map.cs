// Stand-in for a display manager map: its ordered elements.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class Map
    {
    }
}
