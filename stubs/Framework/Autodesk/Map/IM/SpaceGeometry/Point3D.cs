// Stand-in for the framework's 3D point.
namespace Autodesk.Map.IM.SpaceGeometry
{
    public class Point3D
    {
    }
}
