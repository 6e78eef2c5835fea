// Stand-in for the feature data objects API's expression: a value, property, function or arithmetic, parsed from text.
using System;

namespace OSGeo.FDO.Expression
{
    public abstract class Expression : IDisposable
    {
        /// <summary>Parses an expression text ("A + 1", "Concat(PRE, NAME)"); bad syntax throws.</summary>
        public static Expression Parse(string expressionText)
        {
            return new Filter.FilterParser(expressionText).ParseExpressionText();
        }

        public void Dispose()
        {
        }
    }
}
