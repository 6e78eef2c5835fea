// Stand-in for the feature data objects' native FdoWmtsIGetFeatureClassExtents type: opaque, only handled by pointer.
public struct FdoWmtsIGetFeatureClassExtents
{
}
