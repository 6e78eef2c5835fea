// Stand-in for the map server's resource types, named as the resource ids' suffixes.
namespace Autodesk.MapGuide.Studio.Site
{
    public enum ResourceType
    {
        Folder,
        FeatureSource,
        LayerDefinition,
        MapDefinition,
        WebLayout
    }
}
