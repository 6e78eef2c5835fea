// Stand-in for the CAD host's native drawing database type: opaque, only handled by pointer.
public struct AcDbDatabase
{
}
