// Stand-in for the map platform's ManagedMapApi namespace: part 016 imports it but calls none of its types.
namespace ManagedMapApi
{
    /// <summary>
    /// Holds the namespace in the map platform assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class ManagedMapApiNamespace
    {
    }
}
