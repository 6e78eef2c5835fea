/*
 * Maps bound values to display strings through a static dictionary shared by all instances, and
 * maps a display string back to the first key that carries it. Unlike SourceStringMappingConverter
 * it matches only the value itself, with no ToString() fallback, so a key must equal the bound
 * value in both type and content.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Reflection;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(object), typeof(string))]
    class StringMappingConverter : IValueConverter
    {
        /// <summary>
        /// This is a shared static table, so replacing it through MappingDictionary affects every
        /// binding that uses this converter.
        /// </summary>
        private static Dictionary<object, string> domainMapping = new Dictionary<object, string>();
        public static Dictionary<object, string> MappingDictionary
        {
            get { return domainMapping; }
            set { domainMapping = value; }
        }
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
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

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // if value is NULL don't try to find it in the data
            if (value == null)
            {
                return null;
            }

            // The first match in enumeration order wins, and no match returns null.
            foreach (KeyValuePair<object, string> pair in MappingDictionary)
            {
                if (object.Equals(pair.Value, value))
                    return pair.Key;
            }

            return null;
        }

        #endregion
    }
}
