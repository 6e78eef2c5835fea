// Stand-in for the CAD host's native AcCmEntityColor type: opaque, only handled by pointer.
public struct AcCmEntityColor
{
}
