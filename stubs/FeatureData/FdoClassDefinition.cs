// Stand-in for the feature data objects' native FdoClassDefinition type: opaque, only handled by pointer.
public struct FdoClassDefinition
{
}
