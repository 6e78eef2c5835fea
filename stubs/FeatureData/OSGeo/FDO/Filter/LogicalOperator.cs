// Stand-in for the feature data objects API's base of the logical operators (AND, OR, NOT).
namespace OSGeo.FDO.Filter
{
    public abstract class LogicalOperator : Filter
    {
    }
}
