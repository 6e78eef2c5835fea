// Stand-in for the CAD host's layer table of a drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayerTable
    {
    }
}
