// Stand-in for the CAD host's runtime object base class.
namespace Autodesk.AutoCAD.Runtime
{
    public abstract class RXObject : DisposableWrapper
    {
    }
}
