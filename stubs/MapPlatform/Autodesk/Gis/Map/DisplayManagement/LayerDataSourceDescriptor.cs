// Stand-in for the drawing-layer source of a display manager element.
namespace Autodesk.Gis.Map.DisplayManagement
{
    public class LayerDataSourceDescriptor
    {
    }
}
