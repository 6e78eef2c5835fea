// Stand-in for the add-data engine's evaluation of mapping expressions on a source feature: properties, literals, arithmetic, Concat, and the value table RangeTable(property, source value, target value, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSGeo.FDO.Expression;

namespace Autodesk.Map.IM.Exchange.AddData
{
    internal static class ExpressionEvaluator
    {
        public static object Evaluate(Expression expression, IDictionary<string, object> feature)
        {
            switch (expression)
            {
                case Identifier identifier:
                    object value;
                    return feature.TryGetValue(identifier.Name, out value) ? value : null;
                case StringValue text:
                    return text.String;
                case DoubleValue number:
                    return number.Double;
                case UnaryExpression negation:
                    return -ToDouble(Evaluate(negation.Expressions, feature));
                case BinaryExpression arithmetic:
                    double left = ToDouble(Evaluate(arithmetic.LeftExpression, feature));
                    double right = ToDouble(Evaluate(arithmetic.RightExpression, feature));
                    switch (arithmetic.Operation)
                    {
                        case BinaryOperations.BinaryOperations_Add: return left + right;
                        case BinaryOperations.BinaryOperations_Subtract: return left - right;
                        case BinaryOperations.BinaryOperations_Multiply: return left * right;
                        default: return left / right;
                    }
                case Function function when string.Equals(function.Name, "Concat", StringComparison.OrdinalIgnoreCase):
                    return string.Concat(function.Arguments.Select(a => Convert.ToString(Evaluate(a, feature), CultureInfo.InvariantCulture)));
                case Function function when string.Equals(function.Name, Utils.RangeTableUtil.FunctionName, StringComparison.OrdinalIgnoreCase):
                    object source = Evaluate(function.Arguments[0], feature);
                    for (int i = 1; i + 1 < function.Arguments.Count; i += 2)
                        if (Utils.RangeTableUtil.SameValue(source, Evaluate(function.Arguments[i], feature)))
                            return Evaluate(function.Arguments[i + 1], feature);
                    return null;
                default:
                    throw new AddDataException("The expression cannot be computed: " + expression);
            }
        }

        private static double ToDouble(object value)
        {
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
