// Stand-in for the CAD host's floating viewport of a layout.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Viewport
    {
    }
}
