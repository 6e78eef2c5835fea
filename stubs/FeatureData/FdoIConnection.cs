// Stand-in for the feature data objects' native FdoIConnection type: opaque, only handled by pointer.
public struct FdoIConnection
{
}
