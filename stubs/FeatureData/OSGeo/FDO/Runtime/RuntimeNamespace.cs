// Stand-in for the namespace OSGeo.FDO.Runtime: part 012 imports it but calls none of its types.
namespace OSGeo.FDO.Runtime
{
    /// <summary>
    /// Holds the namespace in the stand-in assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class RuntimeNamespace
    {
    }
}
