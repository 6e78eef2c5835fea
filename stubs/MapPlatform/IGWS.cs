// Stand-in for the map platform's native IGWS type: opaque, only handled by pointer.
public struct IGWS
{
}
