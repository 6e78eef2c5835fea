// Stand-in for the map platform's native AcMapDMStyleCategory type: opaque, only handled by pointer.
public struct AcMapDMStyleCategory
{
}
