// Stand-in for the framework's Autodesk.Map.IM.Templates namespace: part 016 imports it but calls none of its types.
namespace Autodesk.Map.IM.Templates
{
    /// <summary>
    /// Holds the namespace in the framework assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class TemplatesNamespace
    {
    }
}
