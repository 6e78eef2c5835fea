// Stand-in for the feature data objects' native FdoIEnvelope type: opaque, only handled by pointer.
public struct FdoIEnvelope
{
}
