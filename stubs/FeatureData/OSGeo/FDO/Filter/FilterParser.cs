// Stand-in for the feature data objects API's filter and expression grammar: a recursive descent parser.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Filter
{
    internal class FilterParser
    {
        private readonly List<string> tokens = new List<string>();
        private int position;

        public FilterParser(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));
            for (int i = 0; i < text.Length;)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    // A quote inside a quoted text is doubled.
                    for (i++; i < text.Length && (text[i] != c || (i + 1 < text.Length && text[i + 1] == c && i++ >= 0)); i++)
                    {
                    }
                    if (i >= text.Length)
                        throw new OSGeo.FDO.Common.Exception("Unclosed quote in filter: " + text);
                    i++;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == ':'))
                        i++;
                }
                else if ((c == '<' || c == '>') && i + 1 < text.Length && (text[i + 1] == '=' || (c == '<' && text[i + 1] == '>')))
                {
                    i += 2;
                }
                else if ("()=<>,+-*/".IndexOf(c) >= 0)
                {
                    i++;
                }
                else
                {
                    throw new OSGeo.FDO.Common.Exception("Unexpected '" + c + "' in filter: " + text);
                }
                tokens.Add(text.Substring(start, i - start));
            }
        }

        public Filter ParseFilterText()
        {
            Filter filter = ParseOr();
            ExpectEnd();
            return filter;
        }

        public Expression.Expression ParseExpressionText()
        {
            Expression.Expression expression = ParseSum();
            ExpectEnd();
            return expression;
        }

        private string Peek => position < tokens.Count ? tokens[position] : null;

        private bool IsKeyword(string keyword) => string.Equals(Peek, keyword, StringComparison.OrdinalIgnoreCase);

        private bool Accept(string token)
        {
            if (!IsKeyword(token))
                return false;
            position++;
            return true;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
                throw new OSGeo.FDO.Common.Exception("Expected " + token + " but found " + (Peek ?? "the end") + " in filter.");
        }

        private void ExpectEnd()
        {
            if (Peek != null)
                throw new OSGeo.FDO.Common.Exception("Unexpected " + Peek + " in filter.");
        }

        private Filter ParseOr()
        {
            Filter left = ParseAnd();
            while (Accept("OR"))
                left = new BinaryLogicalOperator(left, BinaryLogicalOperations.BinaryLogicalOperations_Or, ParseAnd());
            return left;
        }

        private Filter ParseAnd()
        {
            Filter left = ParseNot();
            while (Accept("AND"))
                left = new BinaryLogicalOperator(left, BinaryLogicalOperations.BinaryLogicalOperations_And, ParseNot());
            return left;
        }

        private Filter ParseNot()
        {
            if (Accept("NOT"))
                return new UnaryLogicalOperator(ParseNot());
            if (Peek == "(")
            {
                // "(A = 1) OR ..." holds a filter; "(A + 1) = 2" an expression of a condition.
                int start = position;
                try
                {
                    position++;
                    Filter inner = ParseOr();
                    Expect(")");
                    return inner;
                }
                catch (Common.Exception)
                {
                    position = start;
                }
            }
            return ParseCondition();
        }

        private Filter ParseCondition()
        {
            Expression.Expression left = ParseSum();
            bool not = Accept("NOT");
            if (Accept("LIKE"))
                return Negate(new ComparisonCondition(left, ComparisonOperations.ComparisonOperations_Like, ParseSum()), not);
            if (Accept("IN"))
            {
                Expect("(");
                var values = new List<Expression.Expression> { ParseSum() };
                while (Accept(","))
                    values.Add(ParseSum());
                Expect(")");
                return Negate(new InCondition(AsIdentifier(left), values), not);
            }
            if (Accept("NULL"))
                return Negate(new NullCondition(AsIdentifier(left)), not);
            if (not)
                throw new OSGeo.FDO.Common.Exception("Expected LIKE, IN or NULL after NOT in filter.");
            // Only the spatial keywords are tried here, so the distance conditions of FDO's filter
            // grammar (BEYOND and WITHINDISTANCE) are not parsed in this stub and end in the
            // "Expected a condition" error below.
            int spatial = Array.FindIndex(SpatialCondition.Keywords, k => IsKeyword(k));
            if (spatial >= 0)
            {
                position++;
                return new SpatialCondition(AsIdentifier(left), (SpatialOperations)spatial, ParseSum());
            }
            for (int i = 0; i < (int)ComparisonOperations.ComparisonOperations_Like; i++)
            {
                if (Accept(ComparisonCondition.Symbol((ComparisonOperations)i)))
                    return new ComparisonCondition(left, (ComparisonOperations)i, ParseSum());
            }
            throw new OSGeo.FDO.Common.Exception("Expected a condition but found " + (Peek ?? "the end") + " in filter.");
        }

        private static Filter Negate(Filter filter, bool not) => not ? new UnaryLogicalOperator(filter) : filter;

        private static Identifier AsIdentifier(Expression.Expression expression)
        {
            Identifier identifier = expression as Identifier;
            if (identifier == null)
                throw new OSGeo.FDO.Common.Exception("Expected a property name but found " + expression + " in filter.");
            return identifier;
        }

        private Expression.Expression ParseSum()
        {
            Expression.Expression left = ParseProduct();
            while (Peek == "+" || Peek == "-")
            {
                BinaryOperations operation = tokens[position++] == "+" ? BinaryOperations.BinaryOperations_Add : BinaryOperations.BinaryOperations_Subtract;
                left = new BinaryExpression(left, operation, ParseProduct());
            }
            return left;
        }

        private Expression.Expression ParseProduct()
        {
            Expression.Expression left = ParseFactor();
            while (Peek == "*" || Peek == "/")
            {
                BinaryOperations operation = tokens[position++] == "*" ? BinaryOperations.BinaryOperations_Multiply : BinaryOperations.BinaryOperations_Divide;
                left = new BinaryExpression(left, operation, ParseFactor());
            }
            return left;
        }

        private Expression.Expression ParseFactor()
        {
            string token = Peek;
            if (token == null)
                throw new OSGeo.FDO.Common.Exception("Unexpected end of filter.");
            position++;
            if (token == "-")
                return new UnaryExpression(ParseFactor());
            if (token == "(")
            {
                Expression.Expression inner = ParseSum();
                Expect(")");
                return inner;
            }
            if (token[0] == '\'')
                return new StringValue(token.Substring(1, token.Length - 2).Replace("''", "'"));
            if (token[0] == '"')
                return new Identifier(token.Substring(1, token.Length - 2).Replace("\"\"", "\""));
            double number;
            if (char.IsDigit(token[0]) || token[0] == '.')
            {
                if (!double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw new OSGeo.FDO.Common.Exception("Bad number " + token + " in filter.");
                return new DoubleValue(number);
            }
            if (")=<>,+*/".IndexOf(token[0]) >= 0)
                throw new OSGeo.FDO.Common.Exception("Unexpected " + token + " in filter.");
            if (Peek != "(")
                return new Identifier(token);
            position++;
            var arguments = new List<Expression.Expression>();
            if (!Accept(")"))
            {
                do
                    arguments.Add(ParseSum());
                while (Accept(","));
                Expect(")");
            }
            if (string.Equals(token, "GeomFromText", StringComparison.OrdinalIgnoreCase) && arguments.Count == 1 && arguments[0] is StringValue)
                return new GeometryValue(Fgf.FromText(((StringValue)arguments[0]).String));
            return new Function(token, arguments);
        }
    }
}
