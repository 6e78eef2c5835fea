// Stand-in for the map platform's print layout services: viewports tied to maps.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public class AcMapPrintLayout
    {
    }
}
