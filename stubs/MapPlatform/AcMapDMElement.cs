// Stand-in for the map platform's native AcMapDMElement type: opaque, only handled by pointer.
public struct AcMapDMElement
{
}
