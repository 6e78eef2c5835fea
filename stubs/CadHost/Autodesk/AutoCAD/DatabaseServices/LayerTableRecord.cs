// Stand-in for the CAD host's drawing layer.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayerTableRecord
    {
    }
}
