// Stand-in for the map platform's native IGWSExtendedFeatureDescription type: opaque, only handled by pointer.
public struct IGWSExtendedFeatureDescription
{
}
