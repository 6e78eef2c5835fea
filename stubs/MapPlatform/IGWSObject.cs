// Stand-in for the map platform's native IGWSObject type: opaque, only handled by pointer.
public struct IGWSObject
{
}
