// Stand-in for the feature data objects API's AND / OR of two filters.
namespace OSGeo.FDO.Filter
{
    public class BinaryLogicalOperator : LogicalOperator
    {
        public BinaryLogicalOperator(Filter leftOperand, BinaryLogicalOperations operation, Filter rightOperand)
        {
            LeftOperand = leftOperand;
            Operation = operation;
            RightOperand = rightOperand;
        }

        public Filter LeftOperand { get; set; }

        public BinaryLogicalOperations Operation { get; set; }

        public Filter RightOperand { get; set; }

        /// <summary>"A AND B"; an operand that is itself a logical operator is put in parentheses.</summary>
        public override string ToString()
        {
            return Operand(LeftOperand) + (Operation == BinaryLogicalOperations.BinaryLogicalOperations_And ? " AND " : " OR ") + Operand(RightOperand);
        }

        private static string Operand(Filter filter)
        {
            return filter is LogicalOperator ? "(" + filter + ")" : filter.ToString();
        }
    }
}
