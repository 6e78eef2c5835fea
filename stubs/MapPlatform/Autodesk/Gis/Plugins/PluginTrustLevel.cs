// Stand-in for the map platform's plug-in trust levels.
namespace Autodesk.Gis.Plugins
{
    public enum PluginTrustLevel
    {
        PotentiallyInsecure
    }
}
