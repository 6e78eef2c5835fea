// Stand-in for the map platform's native AcMapDMMapReactorEx type: opaque, only handled by pointer.
public struct AcMapDMMapReactorEx
{
}
