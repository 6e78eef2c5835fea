// Stand-in for the feature data objects' native FdoFgfGeometryFactory type: opaque, only handled by pointer.
public struct FdoFgfGeometryFactory
{
}
