using System;
using System.Reflection;
using System.Windows.Data;
using System.Threading;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// Implements a converter between <see cref="DateTime"/> and string according to IValueConverter.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(DateTime), typeof(String))]
    class DateTimeConverter : IValueConverter
    {
        #region IValueConverter Implementation

        /// <summary>
        /// Converts DateTime to a {string}.
        /// </summary>
        /// <param name="value">The DateTime to convert.</param>
        /// <param name="targetType">This parameter is the type to convert to. This parameter 
        /// is not used.</param>
        /// <param name="parameter">This parameter may be null. Otherwise pass a string that should
        /// describe only the date and/or time or a combination of date and time formats using
        /// the standardized DateTime-ToString-Format:
        /// http://msdn.microsoft.com/en-us/library/az4se3k1.aspx.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>An string that contains the date in the format defined by the
        /// converter parameter (see Description above).</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws when the binding supplies anything but a DateTime, including null.
            DateTime dtValue = (DateTime) value;
            string format = null;
            if (parameter != null && parameter is string)
            {
                format = parameter as string;
            }
            // A null format gives the general "G" pattern; the binding culture is ignored in
            // favour of the thread culture, so text follows the UI thread's regional settings.
            return dtValue.ToString(format, Thread.CurrentThread.CurrentCulture);
        }


        /// <summary>
        /// Parses the string back to a DateTime. If the string cannot be parsed the value is returned unchanged.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>The parsed DateTime or the unchanged value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // method is only implemented to have better support in XAML code editors (e.g. Kaxaml)
            // the targetType of the binding is forced to string, this will cause the
            // binding source update to fail.
            // ConvertBack is normally called on OnLostFocus to get the changed value
            string input = value.ToString();

            DateTime d;
            // Parsing uses the same thread culture as Convert, so text formatted there reads back
            // as the same date and time.
            if (DateTime.TryParse(input, Thread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.None, out d))
            {
                return d;
            }
            else
            {
                // Unparsable text goes back unchanged, leaving the binding to reject it rather
                // than this method throwing.
                return value;
            }
            
        }

        #endregion
    }
}
