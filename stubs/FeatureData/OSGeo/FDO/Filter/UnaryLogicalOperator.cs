// Stand-in for the feature data objects API's NOT of a filter.
namespace OSGeo.FDO.Filter
{
    public class UnaryLogicalOperator : LogicalOperator
    {
        public UnaryLogicalOperator(Filter operand)
        {
            Operand = operand;
        }

        public Filter Operand { get; set; }

        public override string ToString()
        {
            return "NOT (" + Operand + ")";
        }
    }
}
