// Stand-in for the map platform's stylization modes of a layer.
namespace Amap
{
    public enum StylizationMode
    {
        Composite_Not_Supported,
        Composite_Supported
    }
}
