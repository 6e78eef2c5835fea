// Stand-in for the namespace Autodesk.Gis.Map.Utilities: part 012 imports it but calls none of its types.
namespace Autodesk.Gis.Map.Utilities
{
    /// <summary>
    /// Holds the namespace in the stand-in assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class UtilitiesNamespace
    {
    }
}
