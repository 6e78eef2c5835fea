// Stand-in for the map platform's expression editor value expression types (numbered as ExpectedResultType).
namespace Autodesk.Gis.UI.ExpressionEditor
{
    public enum ValueExpressionType
    {
        ValueExpressionType_Any,
        ValueExpressionType_Boolean,
        ValueExpressionType_SpatialCmp
    }
}
