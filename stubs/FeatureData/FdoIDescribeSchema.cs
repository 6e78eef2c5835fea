// Stand-in for the feature data objects' native FdoIDescribeSchema type: opaque, only handled by pointer.
public struct FdoIDescribeSchema
{
}
