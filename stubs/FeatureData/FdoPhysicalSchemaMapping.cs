// Stand-in for the feature data objects' native FdoPhysicalSchemaMapping type: opaque, only handled by pointer.
public struct FdoPhysicalSchemaMapping
{
}
