// Stand-in for the CAD host's runtime class descriptor: one for each managed type of a kind of object.
namespace Autodesk.AutoCAD.Runtime
{
    public sealed class RXClass
    {
        internal RXClass()
        {
        }
    }
}
