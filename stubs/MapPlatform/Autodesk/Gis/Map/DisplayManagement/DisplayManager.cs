// Stand-in for the map display manager of a project.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class DisplayManager
    {
    }
}
