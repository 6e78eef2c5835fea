// Stand-in for the CAD host's drawable base class (objects that can be displayed).
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable : Autodesk.AutoCAD.Runtime.RXObject
    {
    }
}
