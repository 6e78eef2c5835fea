// Stand-in for the framework's namespace Autodesk.Map.IM.Map.MapServices.MapSelectionService: part 048 imports it but calls none of its types.
namespace Autodesk.Map.IM.Map.MapServices.MapSelectionService
{
    /// <summary>
    /// Holds the namespace in the framework assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class MapSelectionServiceNamespace
    {
    }
}
