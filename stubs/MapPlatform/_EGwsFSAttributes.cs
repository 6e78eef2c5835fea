// Stand-in for the map platform's native feature source attribute flags.
public enum _EGwsFSAttributes
{
}
