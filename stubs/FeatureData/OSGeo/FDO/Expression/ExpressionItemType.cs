// Stand-in for the feature data objects API's kinds of expression.
namespace OSGeo.FDO.Expression
{
    public enum ExpressionItemType
    {
        Identifier,
        ComputedIdentifier,
        Function,
        BinaryExpression,
        UnaryExpression,
        DataValue,
        GeometryValue
    }
}
