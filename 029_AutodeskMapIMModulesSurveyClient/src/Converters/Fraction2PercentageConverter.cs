/*
 * Scales fractions to percentages for display and back again. Convert multiplies double, int, long
 * or decimal values by 100 and, for a string target, formats the result through NumberFormatter.
 * ConvertBack parses or changes the input to the target numeric type and divides it by 100. NaN
 * doubles, and values that NullableValue reports as null or infinite, are not scaled. The static
 * Type fields are only compared with targetType to choose a branch.
 */
using System;
using System.Net.Mime;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    [Obfuscation(Exclude = true)]
    class Fraction2PercentageConverter : IValueConverter
    {
        private static readonly Type doubleType = typeof(double);
        private static readonly Type longType = typeof(long);
        private static readonly Type intType = typeof(int);
        private static readonly Type stringType = typeof(string);
        private static readonly Type decimalType = typeof(decimal);
        private static readonly Type objectType = typeof(object);

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            // Without a target type the result keeps the input's own type, which is how
            // Number2GridViewCustomSettingsConverter gets a scaled number instead of text.
            if (targetType == null) targetType = value.GetType();
            // An object target is treated as a request for text.
            if (targetType == objectType) targetType = stringType;

            bool isNull = false;
            // NaN is checked first so it never reaches the multiplication: 0.25 would become 25,
            // but NaN is shown as empty text.
            if (value is double && double.IsNaN((double)value))
            {
                isNull = true;
            }
            else if (value is double || value is Int64 || value is int)
            {
                NullableValue nValue = new NullableValue(value);
                if (nValue.IsNull || nValue.IsInfinity)
                {
                    isNull = true;
                }
            }
            else if(!(value is decimal))
            {
                // Any type other than double, int, long or decimal, string included, is rejected
                // here.
                throw new NotSupportedException();
            }

            object retVal = value;
            if (!isNull)
            {
                if (value is double)
                {
                    retVal = ((double)value) * 100.0;
                }
                else if (value is int)
                {
                    retVal = ((int)value) * 100;
                }
                else if (value is Int64)
                {
                    retVal = ((Int64)value) * 100;
                }
                else if (value is decimal)
                {
                    retVal = ((decimal)value) * 100;
                }
                else
                {
                    throw new NotSupportedException();
                }
                // Example: 0.125 with a double target returns 12.5 directly, while a string target
                // goes on to formatting.
                if (retVal.GetType() == targetType) return retVal;

                if (targetType == stringType)
                {
                    IValueConverter converter = new NumberFormatter();
                    // A string parameter becomes the NumberFormatter format; any other parameter
                    // is replaced by null.
                    if (parameter != null && parameter is string)
                    {
                        return converter.Convert(retVal, targetType, parameter, culture);
                    }
                    else
                    {
                        return converter.Convert(retVal, targetType, null, culture);
                    }
                }
                else
                {
                    // Other targets, such as decimal from a double, go through Convert.ChangeType
                    // with the binding culture.
                    return System.Convert.ChangeType(retVal, targetType, culture);
                }
            }
            else
            {
                // A null-like value becomes empty text for a string target; otherwise the original
                // value is returned unscaled.
                if (targetType == stringType)
                {
                    return string.Empty;
                }
                else
                {
                    return retVal;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object convValue;

            // Strings bound for double, long, int or string targets are parsed by NullableValue
            // with the binding culture; everything else, decimal targets included, goes through
            // Convert.ChangeType.
            if (value is string && (
                    targetType == doubleType ||
                    targetType == longType ||
                    targetType == intType ||
                    targetType == stringType))
            {
                NullableValue nValue = new NullableValue(value as string, targetType, culture);
                if (nValue.IsNull || nValue.IsInfinity)
                {
                    // A null or infinite reading is returned as NullableValue gives it, without
                    // dividing.
                    return nValue.Value;
                }
                convValue = nValue.Value;
            }
            else
            {
                convValue = System.Convert.ChangeType(value, targetType, culture);
            }

            // Example: "12.5" to double gives 0.125; long and int use integer division, so "250"
            // becomes 2.
            if (targetType == doubleType)
            {
                return ((double)convValue) / 100.0;
            }
            else if (targetType == longType)
            {
                return ((long)convValue) / 100;
            }
            else if (targetType == intType)
            {
                return ((int)convValue) / 100;
            }
            else if (targetType == decimalType)
            {
                return ((decimal)convValue) / 100;
            }
            else
            {
                // A string target reaches this point after parsing, so it ends in
                // NotSupportedException unless the input read as null or infinite.
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
