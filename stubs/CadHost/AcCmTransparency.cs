// Stand-in for the CAD host's native AcCmTransparency type: opaque, only handled by pointer.
public struct AcCmTransparency
{
}
