// Stand-in for the map platform's native IGWSCoordinateSystemConverterFactory type: opaque, only handled by pointer.
public struct IGWSCoordinateSystemConverterFactory
{
}
