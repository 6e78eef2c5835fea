// Stand-in for a provider's filter evaluation: whether a row of property values meets a filter (spatial conditions compare the extents of the geometries, held as WKT text or FGF).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Filter
{
    internal static class FilterEvaluator
    {
        public static bool Matches(Filter filter, Func<string, object> valueOf)
        {
            switch (filter)
            {
                case null:
                    return true;
                case BinaryLogicalOperator binary:
                    return binary.Operation == BinaryLogicalOperations.BinaryLogicalOperations_And
                        ? Matches(binary.LeftOperand, valueOf) && Matches(binary.RightOperand, valueOf)
                        : Matches(binary.LeftOperand, valueOf) || Matches(binary.RightOperand, valueOf);
                case UnaryLogicalOperator unary:
                    return !Matches(unary.Operand, valueOf);
                case NullCondition isNull:
                    return valueOf(isNull.PropertyName.Name) == null;
                case InCondition inCondition:
                    object value = valueOf(inCondition.PropertyName.Name);
                    return inCondition.Values.Any(v => Compare(value, Value(v, valueOf)) == 0);
                case ComparisonCondition comparison:
                    return Compare(comparison, valueOf);
                case SpatialCondition spatial:
                    return Compare(spatial, valueOf);
                default:
                    throw new Common.Exception("The filter cannot be evaluated: " + filter);
            }
        }

        /// <summary>The value of an expression for the row: a property's value, a literal, or arithmetic of those.</summary>
        public static object Value(Expression.Expression expression, Func<string, object> valueOf)
        {
            switch (expression)
            {
                case Identifier identifier:
                    return valueOf(identifier.Name);
                case StringValue text:
                    return text.String;
                case DoubleValue number:
                    return number.Double;
                case GeometryValue geometry:
                    return Fgf.ToText(geometry.Geometry);
                case UnaryExpression negation:
                    return -Convert.ToDouble(Value(negation.Expressions, valueOf), CultureInfo.InvariantCulture);
                case BinaryExpression arithmetic:
                    double left = Convert.ToDouble(Value(arithmetic.LeftExpression, valueOf), CultureInfo.InvariantCulture);
                    double right = Convert.ToDouble(Value(arithmetic.RightExpression, valueOf), CultureInfo.InvariantCulture);
                    switch (arithmetic.Operation)
                    {
                        case BinaryOperations.BinaryOperations_Add: return left + right;
                        case BinaryOperations.BinaryOperations_Subtract: return left - right;
                        case BinaryOperations.BinaryOperations_Multiply: return left * right;
                        default: return left / right;
                    }
                default:
                    throw new Common.Exception("The expression cannot be evaluated: " + expression);
            }
        }

        private static bool Compare(ComparisonCondition comparison, Func<string, object> valueOf)
        {
            object left = Value(comparison.LeftExpression, valueOf);
            object right = Value(comparison.RightExpression, valueOf);
            if (comparison.Operation == ComparisonOperations.ComparisonOperations_Like)
            {
                if (left == null || right == null) return false;
                string pattern = "^" + Regex.Escape(Convert.ToString(right, CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(Convert.ToString(left, CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            if (left == null || right == null) return false;
            int order = Compare(left, right);
            switch (comparison.Operation)
            {
                case ComparisonOperations.ComparisonOperations_EqualTo: return order == 0;
                case ComparisonOperations.ComparisonOperations_NotEqualTo: return order != 0;
                case ComparisonOperations.ComparisonOperations_GreaterThan: return order > 0;
                case ComparisonOperations.ComparisonOperations_GreaterThanOrEqualTo: return order >= 0;
                case ComparisonOperations.ComparisonOperations_LessThan: return order < 0;
                default: return order <= 0;
            }
        }

        /// <summary>Numbers compare as numbers, anything else as text.</summary>
        private static int Compare(object left, object right)
        {
            if (left == null || right == null) return left == right ? 0 : left == null ? -1 : 1;
            double a, b;
            if (double.TryParse(Convert.ToString(left, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && double.TryParse(Convert.ToString(right, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                return a.CompareTo(b);
            return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        /// <summary>The extents of the property's geometry and of the condition's geometry compared by the operation.</summary>
        private static bool Compare(SpatialCondition spatial, Func<string, object> valueOf)
        {
            object value = valueOf(spatial.PropertyName.Name);
            double[] feature = Extent(value is byte[] fgf ? Fgf.ToText(fgf) : Convert.ToString(value, CultureInfo.InvariantCulture));
            double[] area = Extent(Convert.ToString(Value(spatial.Geometry, valueOf), CultureInfo.InvariantCulture));
            if (feature == null || area == null) return false;
            bool intersects = feature[0] <= area[2] && area[0] <= feature[2] && feature[1] <= area[3] && area[1] <= feature[3];
            bool inside = feature[0] >= area[0] && feature[2] <= area[2] && feature[1] >= area[1] && feature[3] <= area[3];
            // Every operation is judged on the two bounding boxes built by Extent, not on the
            // shapes. Disjoint is no box overlap; Inside, Within and CoveredBy need the feature's
            // box inside the condition's; Contains needs the reverse; any other operation, such as
            // Touches, Crosses, Overlaps or Equals, passes on any box overlap. In FDO only
            // EnvelopeIntersects compares envelopes, while the other operations relate the
            // geometries themselves.
            switch (spatial.Operation)
            {
                case SpatialOperations.SpatialOperations_Disjoint: return !intersects;
                case SpatialOperations.SpatialOperations_Inside:
                case SpatialOperations.SpatialOperations_Within:
                case SpatialOperations.SpatialOperations_CoveredBy: return inside;
                case SpatialOperations.SpatialOperations_Contains: return area[0] >= feature[0] && area[2] <= feature[2] && area[1] >= feature[1] && area[3] <= feature[3];
                default: return intersects;
            }
        }

        /// <summary>Min x, min y, max x, max y of the coordinates in a WKT text; null when it has none.</summary>
        internal static double[] Extent(string wkt)
        {
            if (string.IsNullOrEmpty(wkt)) return null;
            List<double> numbers = Regex.Matches(wkt, @"-?\d+(\.\d+)?([eE][-+]?\d+)?").Cast<Match>()
                .Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
            if (numbers.Count < 2) return null;
            var extent = new[] { double.MaxValue, double.MaxValue, double.MinValue, double.MinValue };
            for (int i = 0; i + 1 < numbers.Count; i += 2)
            {
                extent[0] = Math.Min(extent[0], numbers[i]);
                extent[1] = Math.Min(extent[1], numbers[i + 1]);
                extent[2] = Math.Max(extent[2], numbers[i]);
                extent[3] = Math.Max(extent[3], numbers[i + 1]);
            }
            return extent;
        }
    }
}
