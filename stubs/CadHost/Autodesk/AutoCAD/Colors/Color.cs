// Stand-in for the CAD host's colour.
namespace Autodesk.AutoCAD.Colors
{
    public class Color
    {
    }
}
