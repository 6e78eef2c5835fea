// Stand-in for the framework's Autodesk.Map.IM.Genuine namespace: parts 014 and 015 import it but call none of its types.
namespace Autodesk.Map.IM.Genuine
{
    /// <summary>
    /// Holds the namespace in the framework assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class GenuineNamespace
    {
    }
}
