// Stand-in for the map platform's native IGWSEventHandled type: opaque, only handled by pointer.
public struct IGWSEventHandled
{
}
