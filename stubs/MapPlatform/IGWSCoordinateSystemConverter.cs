// Stand-in for the map platform's native IGWSCoordinateSystemConverter type: opaque, only handled by pointer.
public struct IGWSCoordinateSystemConverter
{
}
