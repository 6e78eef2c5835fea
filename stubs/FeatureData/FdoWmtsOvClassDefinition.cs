// Stand-in for the feature data objects' native FdoWmtsOvClassDefinition type: opaque, only handled by pointer.
public struct FdoWmtsOvClassDefinition
{
}
