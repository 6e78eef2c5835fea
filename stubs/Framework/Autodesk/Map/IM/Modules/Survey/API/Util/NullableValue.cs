// Stand-in for the survey API's number of a grid cell or text box: a double that may be empty or infinite, shown and parsed in a format.
using System;
using System.Globalization;

namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public class NullableValue
    {
        private readonly string format;

        private readonly CultureInfo culture;

        /// <summary>A stored value: double.MinValue, DBNull and null are empty.</summary>
        public NullableValue(object value)
            : this(value, null, null)
        {
        }

        public NullableValue(object value, string format, CultureInfo culture)
        {
            this.format = format;
            this.culture = culture ?? CultureInfo.CurrentCulture;
            if (value == null || value == DBNull.Value || (value is double && (double)value == double.MinValue))
            {
                Value = null;
            }
            else
            {
                Value = value;
            }
        }

        /// <summary>Text typed by the user, read as the target type in the current culture.</summary>
        public NullableValue(string text, Type targetType)
            : this(text, targetType, null)
        {
        }

        /// <summary>Text typed by the user, read as the target type; empty text is empty, "inf" infinite.</summary>
        public NullableValue(string text, Type targetType, CultureInfo culture)
        {
            this.culture = culture ?? CultureInfo.CurrentCulture;
            if (string.IsNullOrWhiteSpace(text))
            {
                Value = targetType == typeof(double) ? (object)double.MinValue : null;
            }
            else if (text.Trim().StartsWith("inf", StringComparison.OrdinalIgnoreCase))
            {
                Value = double.PositiveInfinity;
            }
            else
            {
                Value = Convert.ChangeType(double.Parse(text, NumberStyles.Float, this.culture), Nullable.GetUnderlyingType(targetType) ?? targetType, this.culture);
            }
        }

        public object Value { get; }

        public bool IsNull
        {
            get { return Value == null || (Value is double && (double)Value == double.MinValue); }
        }

        public bool IsInfinity
        {
            get { return Value is double && double.IsInfinity((double)Value); }
        }

        /// <summary>The text shown: empty when empty, the value in the format otherwise.</summary>
        public string DisplayValue
        {
            get
            {
                if (IsNull)
                {
                    return string.Empty;
                }

                var formattable = Value as IFormattable;
                return formattable == null ? Convert.ToString(Value, culture) : formattable.ToString(format, culture);
            }
        }
    }
}
