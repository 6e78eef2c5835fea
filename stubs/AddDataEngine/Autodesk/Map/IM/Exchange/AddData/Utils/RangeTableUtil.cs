// Stand-in for the add-data engine's value table of a property: source values and the target values they become, written as the expression RangeTable(property, source value, target value, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Autodesk.Map.IM.Exchange.AddData.Context;
using OSGeo.FDO.Expression;

namespace Autodesk.Map.IM.Exchange.AddData.Utils
{
    public class RangeTableUtil
    {
        public const string FunctionName = "RangeTable";

        /// <summary>The source property the table maps.</summary>
        public string PropertyName { get; set; }

        /// <summary>Whether source values are numbers (written unquoted).</summary>
        public bool SourceIsDigital { get; set; }

        /// <summary>Whether target values are numbers (written unquoted).</summary>
        public bool TargetIsDigital { get; set; }

        /// <summary>A row per source value; a row without target maps to nothing.</summary>
        public ObservableCollection<ValueMap> ValueMapping { get; } = new ObservableCollection<ValueMap>();

        /// <summary>Makes a row for each source value; the target values of rows kept are kept.</summary>
        public void SetSourceList(IEnumerable sources)
        {
            List<ValueMap> old = ValueMapping.ToList();
            ValueMapping.Clear();
            foreach (object source in sources ?? new object[0])
            {
                if (ValueMapping.Any(m => SameValue(m.Source, source)))
                    continue;
                ValueMap kept = old.FirstOrDefault(m => SameValue(m.Source, source));
                ValueMapping.Add(new ValueMap { Source = source, Target = kept?.Target });
            }
        }

        /// <summary>The table as RangeTable(property, source, target, ...) of the rows with a target; empty when there are none.</summary>
        public string WriteExpression()
        {
            List<ValueMap> mapped = ValueMapping.Where(m => m.Target != null && Convert.ToString(m.Target, CultureInfo.InvariantCulture).Length > 0).ToList();
            if (mapped.Count == 0 || string.IsNullOrEmpty(PropertyName))
                return string.Empty;
            return FunctionName + "(" + new Identifier(PropertyName) + ", "
                + string.Join(", ", mapped.Select(m => Literal(m.Source, SourceIsDigital) + ", " + Literal(m.Target, TargetIsDigital))) + ")";
        }

        /// <summary>Takes the table of a RangeTable expression (the property and each row's target); false for any other text, the table left as it was.</summary>
        public bool ReadExpression(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;
            Function function;
            try
            {
                function = Expression.Parse(text) as Function;
            }
            catch (OSGeo.FDO.Common.Exception)
            {
                return false;
            }
            if (function == null || !string.Equals(function.Name, FunctionName, StringComparison.OrdinalIgnoreCase)
                || function.Arguments.Count < 1 || function.Arguments.Count % 2 == 0 || !(function.Arguments[0] is Identifier))
                return false;
            PropertyName = ((Identifier)function.Arguments[0]).Name;
            for (int i = 1; i + 1 < function.Arguments.Count; i += 2)
            {
                object source = Value(function.Arguments[i]);
                ValueMap row = ValueMapping.FirstOrDefault(m => SameValue(m.Source, source));
                if (row == null)
                    ValueMapping.Add(row = new ValueMap { Source = source });
                row.Target = Value(function.Arguments[i + 1]);
            }
            return true;
        }

        /// <summary>Numbers are equal by value, anything else by text.</summary>
        public static bool SameValue(object a, object b)
        {
            if (a == null || b == null)
                return a == b;
            double x, y;
            if (double.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && double.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                return x == y;
            return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        private static object Value(Expression literal)
        {
            if (literal is DoubleValue number) return number.Double;
            if (literal is StringValue text) return text.String;
            if (literal is UnaryExpression negation && negation.Expressions is DoubleValue negated) return -negated.Double;
            return literal.ToString();
        }

        private static string Literal(object value, bool digital)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return digital ? text : new StringValue(text).ToString();
        }

        /// <summary>A source value and the target value it becomes.</summary>
        public class ValueMap : ContextBase
        {
            private object source;
            private object target;

            public object Source
            {
                get { return source; }
                set
                {
                    source = value;
                    NotifyChange(nameof(Source));
                }
            }

            public object Target
            {
                get { return target; }
                set
                {
                    target = value;
                    NotifyChange(nameof(Target));
                }
            }
        }
    }
}
