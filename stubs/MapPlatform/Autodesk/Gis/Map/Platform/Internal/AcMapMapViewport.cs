// Stand-in for the map platform's link of a layout viewport to the map it shows.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapMapViewport
    {
    }
}
