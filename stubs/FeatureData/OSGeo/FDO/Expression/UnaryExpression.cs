// Stand-in for the feature data objects API's negation of an expression.
namespace OSGeo.FDO.Expression
{
    public class UnaryExpression : Expression
    {
        public UnaryExpression(Expression expression)
        {
            Expressions = expression;
        }

        public Expression Expressions { get; set; }

        public override string ToString()
        {
            return "-" + Expressions;
        }
    }
}
