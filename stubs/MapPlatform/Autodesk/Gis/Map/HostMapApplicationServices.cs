// Stand-in for the map platform's host services: the map application of the host.
namespace Autodesk.Gis.Map
{
    public static class HostMapApplicationServices
    {
        public static MapApplication Application { get; } = new MapApplication();
    }
}
