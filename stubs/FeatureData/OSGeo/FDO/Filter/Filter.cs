// Stand-in for the feature data objects filter: keeps the text; parsing checks quotes and parentheses.
namespace OSGeo.FDO.Filter
{
    public class Filter
    {
        private readonly string text;

        private Filter(string text)
        {
            this.text = text;
        }

        public static Filter Parse(string filter)
        {
            OSGeo.FDO.Expression.Expression.CheckSyntax(filter);
            return new Filter(filter);
        }

        public override string ToString() => text;
    }
}
