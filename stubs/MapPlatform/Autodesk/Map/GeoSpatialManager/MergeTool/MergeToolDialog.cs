// Stand-in for the map platform's merge tool window: whether its controls take input.
namespace Autodesk.Map.GeoSpatialManager.MergeTool
{
    public static class MergeToolDialog
    {
        public static bool EnableUI { get; set; }
    }
}
