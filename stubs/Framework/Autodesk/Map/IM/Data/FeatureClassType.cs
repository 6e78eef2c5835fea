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
        Node,
        AreaBoundary,
        Annotation,
        Compound,
        COGO,
        AreaCOGO,
        LineStringLayer,
        PolygonLayer,
        UtilityNetwork,
        UtilityLine,
        UtilityPoint,
        LineworkTransientGeometries,
        CompoundLine,
        CompoundPolygon,
        VertexSimpleEdge,
        VertexSimpleNode
    }
}
