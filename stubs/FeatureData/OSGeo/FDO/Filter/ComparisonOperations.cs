// Stand-in for the feature data objects API's comparison operations.
namespace OSGeo.FDO.Filter
{
    public enum ComparisonOperations
    {
        ComparisonOperations_EqualTo,
        ComparisonOperations_NotEqualTo,
        ComparisonOperations_GreaterThan,
        ComparisonOperations_GreaterThanOrEqualTo,
        ComparisonOperations_LessThan,
        ComparisonOperations_LessThanOrEqualTo,
        ComparisonOperations_Like
    }
}
