// Stand-in for the map platform's native AcMapDMProjectReactor type: opaque, only handled by pointer.
public struct AcMapDMProjectReactor
{
}
