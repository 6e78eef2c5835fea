// Stand-in for the map platform's native AcMapDMStyle type: opaque, only handled by pointer.
public struct AcMapDMStyle
{
}
