// Stand-in for the map platform's native AbstractGWSEvents type: opaque, only handled by pointer.
public struct AbstractGWSEvents
{
}
