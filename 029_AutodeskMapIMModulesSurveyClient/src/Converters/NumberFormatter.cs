/*
 * Formats numbers as text and parses text back, for bindings whose target is a string. Convert
 * hands double, long, int and string values to NullableValue for display text and formats decimals
 * directly. ConvertBack reads strings through NullableValue or falls back to Convert.ChangeType. A
 * string parameter is used as the number format.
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
    class NumberFormatter : IValueConverter
    {
        private static Type doubleType = typeof(double);
        private static Type longType = typeof(long);
        private static Type intType = typeof(int);
        private static Type stringType = typeof(string);
        private static Type decimalType = typeof(decimal);
        private static Type objectType = typeof(object);

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // A null or object target is treated as string, and any other target throws, so
            // Convert only ever produces text.
            if (targetType == null || targetType == objectType)
                targetType = stringType;
            else if (targetType != typeof(String))
                throw new System.NotSupportedException();

            if (value is double || value is Int64 || value is int || value is string)
            {
                NullableValue nValue = new NullableValue(value, parameter as string, null);
                return nValue.DisplayValue;
            }
            else if (value is decimal)
            {
                // The binding culture is ignored; the null provider makes the decimal format with
                // the current culture.
                return ((decimal)value).ToString(parameter as string, null);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == null)
                throw new ArgumentNullException("targetType");
                

            // Null and string inputs for the four listed targets are parsed by NullableValue.
            // Other inputs or targets use Convert.ChangeType with a null provider, which reads
            // with the current culture.
            if (value == null || value is string)   // important cause NullableValue cannot be called with object value
            {
                if (targetType == doubleType ||
                    targetType == longType ||
                    targetType == intType ||
                    targetType == stringType)
                {
                    NullableValue nValue = new NullableValue(value as string, targetType, null);
                    return nValue.Value;
                }
            }
            return System.Convert.ChangeType(value, targetType, null);
        }
        #endregion
    }
}
