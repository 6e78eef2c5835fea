// Stand-in for the map platform's native AcMapDMProjectReactorEx type: opaque, only handled by pointer.
public struct AcMapDMProjectReactorEx
{
}
