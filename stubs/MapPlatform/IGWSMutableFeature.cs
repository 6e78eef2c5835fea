// Stand-in for the map platform's native IGWSMutableFeature type: opaque, only handled by pointer.
public struct IGWSMutableFeature
{
}
