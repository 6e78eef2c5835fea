/// <summary>
/// Holds one static prefix string that other code reads as a shared value.
/// </summary>
internal class CoordSysUtils_GlobalStrings
{
    public static string _msStrEPSGPrefix = "EPSG:";
}
