// Stand-in for the map platform's native AcMapDMMapReactor type: opaque, only handled by pointer.
public struct AcMapDMMapReactor
{
}
