// Stand-in for the feature data objects' native FdoIDescribeSchemaMapping type: opaque, only handled by pointer.
public struct FdoIDescribeSchemaMapping
{
}
