// Stand-in for the feature data objects' native array helper: its array header, only handled by pointer.
public struct FdoArrayHelper
{
    public struct GenericArray
    {
    }
}
