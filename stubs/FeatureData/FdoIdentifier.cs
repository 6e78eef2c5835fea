// Stand-in for the feature data objects' native FdoIdentifier type: opaque, only handled by pointer.
public struct FdoIdentifier
{
}
