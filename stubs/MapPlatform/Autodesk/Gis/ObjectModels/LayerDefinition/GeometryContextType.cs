// Stand-in for the layer definition object model's geometry kinds: the geometry a style rule draws.
namespace Autodesk.Gis.ObjectModels.LayerDefinition
{
    public enum GeometryContextType
    {
        Point,
        Line,
        Area
    }
}
