// Stand-in for the CAD host's layout manager: the current layout of the active drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayoutManager
    {
    }
}
