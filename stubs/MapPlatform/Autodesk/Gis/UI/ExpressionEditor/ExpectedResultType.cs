// Stand-in for the map platform's expression editor result types (numbered as ValueExpressionType).
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum ExpectedResultType
    {
        Any,
        Boolean,
        SpatialCmp,
        Logical,
        LogicalOnly,
        String
    }
}
