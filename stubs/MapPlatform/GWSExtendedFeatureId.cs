// Stand-in for the map platform's native GWSExtendedFeatureId type: opaque, only handled by pointer.
public struct GWSExtendedFeatureId
{
}
