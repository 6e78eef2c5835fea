// Stand-in for the CAD host's native AcDbObject type: opaque, only handled by pointer.
public struct AcDbObject
{
}
