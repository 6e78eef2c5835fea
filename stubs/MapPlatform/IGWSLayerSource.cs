// Stand-in for the map platform's native IGWSLayerSource type: opaque, only handled by pointer.
public struct IGWSLayerSource
{
}
