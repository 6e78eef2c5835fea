// Stand-in for the map platform's native AcMapDMMap type: opaque, only handled by pointer.
public struct AcMapDMMap
{
}
