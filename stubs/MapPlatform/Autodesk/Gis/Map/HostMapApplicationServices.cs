// Stand-in for the map application services of the host.
namespace Autodesk.Gis.Map
{
    public class HostMapApplicationServices
    {
    }
}
