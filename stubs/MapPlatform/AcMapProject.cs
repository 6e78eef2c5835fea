// Stand-in for the map platform's native AcMapProject type: opaque, only handled by pointer.
public struct AcMapProject
{
}
