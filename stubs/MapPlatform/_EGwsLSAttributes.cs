// Stand-in for the map platform's native layer source attribute flags.
public enum _EGwsLSAttributes
{
}
