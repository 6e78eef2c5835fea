// Stand-in for the framework's geometry base class.
namespace Autodesk.Map.IM.Graphic
{
    public abstract class Geometry
    {
    }
}
