// Stand-in for the map platform's native coordinate system type: opaque, only handled by pointer.
namespace Autodesk.Gis.Map.SpatialReference
{
    public struct AcMapCoordinateSystem
    {
    }
}
