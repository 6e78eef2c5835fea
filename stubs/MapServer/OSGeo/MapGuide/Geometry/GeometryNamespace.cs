// Stand-in for the namespace OSGeo.MapGuide.Geometry: parts 008 and 029 import it but call none of its types.
namespace OSGeo.MapGuide.Geometry
{
    /// <summary>
    /// Holds the namespace in the stand-in assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class GeometryNamespace
    {
    }
}
