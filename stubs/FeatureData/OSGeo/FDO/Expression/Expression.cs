// Stand-in for the feature data objects expression: keeps the text; parsing checks quotes and parentheses.
namespace OSGeo.FDO.Expression
{
    public class Expression
    {
        private readonly string text;

        protected Expression(string text)
        {
            this.text = text;
        }

        /// <summary>Throws when the text is empty, a quote is left open or the parentheses do not pair.</summary>
        public static Expression Parse(string expression)
        {
            CheckSyntax(expression);
            return new Expression(expression);
        }

        internal static void CheckSyntax(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new OSGeo.FDO.Common.Exception("The text is empty.");
            int depth = 0;
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '(') depth++;
                else if (c == ')' && --depth < 0) break;
            }
            if (quote != '\0' || depth != 0)
                throw new OSGeo.FDO.Common.Exception("Unbalanced quotes or parentheses in: " + text);
        }

        public override string ToString() => text;
    }
}
