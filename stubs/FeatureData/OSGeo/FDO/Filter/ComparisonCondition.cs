// Stand-in for the feature data objects API's comparison of two expressions ("A = 1", "NAME LIKE 'x%'").
namespace OSGeo.FDO.Filter
{
    public class ComparisonCondition : SearchCondition
    {
        private static readonly string[] symbols = { "=", "<>", ">", ">=", "<", "<=", "LIKE" };

        public ComparisonCondition(Expression.Expression leftExpression, ComparisonOperations operation, Expression.Expression rightExpression)
        {
            LeftExpression = leftExpression;
            Operation = operation;
            RightExpression = rightExpression;
        }

        public Expression.Expression LeftExpression { get; set; }

        public ComparisonOperations Operation { get; set; }

        public Expression.Expression RightExpression { get; set; }

        internal static string Symbol(ComparisonOperations operation) => symbols[(int)operation];

        public override string ToString()
        {
            return LeftExpression + " " + Symbol(Operation) + " " + RightExpression;
        }
    }
}
