// Stand-in for the map platform's native IGWSFeature type: opaque, only handled by pointer.
public struct IGWSFeature
{
}
