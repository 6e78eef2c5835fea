// Stand-in for the feature data objects API's computed identifier: a name given to the value of an expression ("FEATURE_COUNT AS COUNT(FID)").
namespace OSGeo.FDO.Expression
{
    public class ComputedIdentifier : Identifier
    {
        public ComputedIdentifier(string name, Expression expression) : base(name)
        {
            Expression = expression;
        }

        public Expression Expression { get; set; }

        public override string ToString()
        {
            return "(" + Expression + ") AS " + base.ToString();
        }
    }
}
