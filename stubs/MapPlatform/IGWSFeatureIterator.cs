// Stand-in for the map platform's native feature iterator type: opaque, only handled by pointer.
public struct IGWSFeatureIterator
{
}
