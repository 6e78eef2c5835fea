// Stand-in for the map server's native coordinate system type: opaque, only handled by pointer.
public struct MgCoordinateSystem
{
}
