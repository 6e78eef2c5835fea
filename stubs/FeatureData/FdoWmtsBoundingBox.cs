// Stand-in for the feature data objects' native FdoWmtsBoundingBox type: opaque, only handled by pointer.
public struct FdoWmtsBoundingBox
{
}
