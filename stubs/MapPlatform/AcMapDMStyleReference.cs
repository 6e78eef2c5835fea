// Stand-in for the map platform's native AcMapDMStyleReference type: opaque, only handled by pointer.
public struct AcMapDMStyleReference
{
}
