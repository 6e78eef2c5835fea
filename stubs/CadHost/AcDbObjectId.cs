// Stand-in for the CAD host's native AcDbObjectId type: opaque, only handled by pointer.
public struct AcDbObjectId
{
}
