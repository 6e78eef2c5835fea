// Stand-in for the framework's feature class kinds.
namespace Autodesk.Map.IM.Data
{
    public enum FeatureClassType
    {
        Attribute,
        Point,
        Line,
        Area,
        Centroid,
        Label,
        Text,
        LineStringLayer,
        PolygonLayer
    }
}
