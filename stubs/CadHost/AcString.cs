// Stand-in for the CAD host's native AcString type: opaque, only handled by pointer.
public struct AcString
{
}
