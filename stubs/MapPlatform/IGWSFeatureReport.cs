// Stand-in for the map platform's native IGWSFeatureReport type: opaque, only handled by pointer.
public struct IGWSFeatureReport
{
}
