/*
 * Shows an enumeration value as its localized description in a WPF binding. Convert asks
 * EnumLocalize for the value's text and falls back to the enum itself when no text comes back,
 * while ConvertBack passes values through untouched.
 */
using System;
using System.Windows.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.Localization;
using System.Reflection;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    [Obfuscation(Exclude = true)]
    class EnumerationL10NConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string translated = EnumLocalize.GetEnumDescription((Enum)value);
            if (!string.IsNullOrEmpty(translated)) return translated;

            // A null or empty description returns the enum itself, so the binding falls back to
            // the value's own display.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
