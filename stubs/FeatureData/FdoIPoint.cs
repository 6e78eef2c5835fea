// Stand-in for the feature data objects' native FdoIPoint type: opaque, only handled by pointer.
public struct FdoIPoint
{
}
