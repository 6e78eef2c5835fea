using System;
using System.Windows.Data;
using System.Globalization;
using System.Reflection;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// Converter that converts the string value(text of a TextBox) to a <code>bool</code>. Returns true if the decimal
    /// value is bigger than 0. This Converter can be used in a trigger.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(string), typeof(bool))]
    class TextToBiggerThanZeroConverter : IValueConverter

    {
        #region IValueConverter implemented methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string v = (string)value;
            decimal number;
            // Parses with the thread culture and any NumberStyles.Number text; "abc", an empty
            // string and null all give false. The cast throws for non-string values.
            bool b = decimal.TryParse(v, out number);
            if (b)
                return number > 0;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
