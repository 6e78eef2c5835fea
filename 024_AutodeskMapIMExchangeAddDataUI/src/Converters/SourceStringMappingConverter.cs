/*
 * Translates bound values to display strings through a static dictionary, and translates display
 * strings back to their keys. Lookup tries the value itself and then its ToString() form.
 * Unmatched or null input gives an empty string going forward and null going back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.Reflection;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    [Obfuscation(Exclude = true)]
    class SourceStringMappingConverter : IValueConverter
    {
        /// <summary>
        /// The dictionary is static, so every binding that uses this converter sees the same table,
        /// and assigning MappingDictionary replaces it for all of them at once. This table is
        /// separate from StringMappingConverter's.
        /// </summary>
        private static Dictionary<object, string> domainMapping = new Dictionary<object, string>();
        public static Dictionary<object, string> MappingDictionary
        {
            get { return domainMapping; }
            set { domainMapping = value; }
        }

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string item;
            if (MappingDictionary.TryGetValue(value, out item))
            {
                return item;
            }
            else
            {
                // Fallback for keys stored as strings: a value of 5, or an enum member, finds an
                // entry keyed "5" or keyed by the member's name.
                if (MappingDictionary.TryGetValue(value.ToString(), out item))
                {
                    return item;
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // if value is NULL don't try to find it in the data
            if (value == null)
            {
                return null;
            }

            // Scans linearly in dictionary enumeration order. If two keys share a display string,
            // the key enumerated first is returned.
            foreach (KeyValuePair<object, string> pair in MappingDictionary)
            {
                if (object.Equals(pair.Value, value))
                    return pair.Key;
                if (object.Equals(pair.Value, value.ToString()))
                    return pair.Key;
            }

            return null;
        }

        #endregion
    }
}
