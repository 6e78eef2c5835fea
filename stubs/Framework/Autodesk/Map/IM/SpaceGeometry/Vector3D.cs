// Stand-in for the framework's 3D vector between two points.
namespace Autodesk.Map.IM.SpaceGeometry
{
    public class Vector3D
    {
    }
}
