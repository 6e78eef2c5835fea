// Stand-in for the feature data objects API's arithmetic of two expressions.
namespace OSGeo.FDO.Expression
{
    public class BinaryExpression : Expression
    {
        public BinaryExpression(Expression leftExpression, BinaryOperations operation, Expression rightExpression)
        {
            LeftExpression = leftExpression;
            Operation = operation;
            RightExpression = rightExpression;
        }

        public Expression LeftExpression { get; set; }

        public BinaryOperations Operation { get; set; }

        public Expression RightExpression { get; set; }

        public override string ToString()
        {
            return "(" + LeftExpression + " " + "+-*/"[(int)Operation] + " " + RightExpression + ")";
        }
    }
}
