using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// Converts integers into doubles.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(int), typeof(double))]
    internal class Int32ToDoubleConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts an integer into a double.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; any other boxed type makes the unboxing throw.
            return (double)(int)value;
        }
        /// <summary>
        /// Converts a double into an integer.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
            return (int)(double)value;
        }
        #endregion
    }
}
