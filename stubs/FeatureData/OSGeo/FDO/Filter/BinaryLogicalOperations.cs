// Stand-in for the feature data objects API's binary logical operations (AND, OR).
namespace OSGeo.FDO.Filter
{
    public enum BinaryLogicalOperations
    {
        BinaryLogicalOperations_And,
        BinaryLogicalOperations_Or
    }
}
