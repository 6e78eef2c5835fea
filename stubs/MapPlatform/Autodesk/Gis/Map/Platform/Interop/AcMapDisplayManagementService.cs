// Stand-in for the map platform's display management service: whether the host draws enhanced (composite) styles; this host draws standard ones.
namespace Autodesk.Gis.Map.Platform.Interop
{
    public static class AcMapDisplayManagementService
    {
        public static bool IsEnhancedMode() => false;
    }
}
