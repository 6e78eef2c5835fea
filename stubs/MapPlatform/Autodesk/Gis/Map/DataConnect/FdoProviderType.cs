// Stand-in for the map platform's kinds of feature data providers.
namespace Autodesk.Gis.Map.DataConnect
{
    public enum FdoProviderType
    {
        Unknown,
        Server,
        Rdbms,
        File,
        Raster
    }
}
