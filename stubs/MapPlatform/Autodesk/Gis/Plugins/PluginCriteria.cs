// Stand-in for the map platform's plug-in selection criteria.
namespace Autodesk.Gis.Plugins
{
    public enum PluginCriteria
    {
        PathIsTrusted
    }
}
