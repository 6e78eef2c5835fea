// Stand-in for the feature data objects expression types.
namespace OSGeo.FDO.Expression
{
    public enum ExpressionType
    {
        ExpressionType_Basic
    }
}
