// Stand-in for a display manager element showing a drawing layer.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class LayerElement
    {
    }
}
