// Stand-in for the feature data objects' native FdoWmtsOvClassCollection type: opaque, only handled by pointer.
public struct FdoWmtsOvClassCollection
{
}
