// Stand-in for the map platform's expression editor boundary kinds.
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum BoundaryType
    {
        Polygon,
        Window,
        Rectangle,
        Circle,
        Line,
        Feature,
        Polyline,
        Segment,
        Spline,
        NearestIntersection
    }
}
