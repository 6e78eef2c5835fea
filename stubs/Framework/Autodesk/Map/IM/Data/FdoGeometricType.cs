// Stand-in for the feature data geometric types (flags) the framework's classes are drawn as.
namespace Autodesk.Map.IM.Data
{
    public enum FdoGeometricType
    {
        Point = 1,
        Curve = 2,
        Surface = 4,
        Solid = 8
    }
}
