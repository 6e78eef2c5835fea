// Stand-in for the map platform's native save modes.
public enum _EGwsSaveMode
{
}
