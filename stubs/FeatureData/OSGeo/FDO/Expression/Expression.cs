// Stand-in for the feature data objects API's expression: a value, property, function or arithmetic parsed from text; other text (such as a condition) is kept as it is when its quotes and parentheses pair.
using System;

namespace OSGeo.FDO.Expression
{
    public abstract class Expression : IDisposable
    {
        /// <summary>Parses an expression text ("A + 1", "Concat(PRE, NAME)"); empty text or unpaired quotes or parentheses throw.</summary>
        public static Expression Parse(string expressionText)
        {
            try
            {
                return new Filter.FilterParser(expressionText).ParseExpressionText();
            }
            catch (Common.Exception)
            {
                CheckSyntax(expressionText);
                return new Text(expressionText);
            }
        }

        /// <summary>Throws when the text is empty, a quote is left open or the parentheses do not pair.</summary>
        internal static void CheckSyntax(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                throw new Common.Exception("The text is empty.");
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
                throw new Common.Exception("Unbalanced quotes or parentheses in: " + text);
        }

        /// <summary>The kind of expression.</summary>
        public ExpressionItemType ExpressionType
        {
            get
            {
                if (this is ComputedIdentifier) return ExpressionItemType.ComputedIdentifier;
                if (this is Identifier) return ExpressionItemType.Identifier;
                if (this is Function) return ExpressionItemType.Function;
                if (this is BinaryExpression) return ExpressionItemType.BinaryExpression;
                if (this is UnaryExpression) return ExpressionItemType.UnaryExpression;
                if (this is GeometryValue) return ExpressionItemType.GeometryValue;
                return ExpressionItemType.DataValue;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>An expression kept as its text.</summary>
        private class Text : Expression
        {
            private readonly string text;

            public Text(string text)
            {
                this.text = text;
            }

            public override string ToString() => text;
        }
    }
}
