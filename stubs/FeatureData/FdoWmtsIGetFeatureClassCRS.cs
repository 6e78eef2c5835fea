// Stand-in for the feature data objects' native FdoWmtsIGetFeatureClassCRS type: opaque, only handled by pointer.
public struct FdoWmtsIGetFeatureClassCRS
{
}
