// Stand-in for the map platform's native AcMapDMStyleLibrary type: opaque, only handled by pointer.
public struct AcMapDMStyleLibrary
{
}
