/*
 * Turns an FDO DataType enum value into a fixed display name for a WPF binding, and works one way
 * only. Each listed case returns its own name. Null input and any value outside the listed cases
 * give an empty string, and converting back always gives null.
 */
using System;
using System.Reflection;
using System.Windows.Data;
using OSGeo.FDO.Schema;
using System.Globalization;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [ValueConversion(typeof(object), typeof(string))]
    [Obfuscation(Exclude = true)]
    class DataTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // A non-null value must be a boxed DataType, because the unboxing cast throws
            // InvalidCastException for any other type.
            DataType dt = (DataType)value;
            switch (dt)
            {
                case DataType.DataType_BLOB:
                    return "BLOB";
                case DataType.DataType_Boolean:
                    return "Boolean";
                case DataType.DataType_Byte:
                    return "Byte";
                case DataType.DataType_CLOB:
                    return "CLOB";
                case DataType.DataType_DateTime:
                    return "DateTime";
                case DataType.DataType_Decimal:
                    return "Decimal";
                case DataType.DataType_Double:
                    return "Double";
                case DataType.DataType_Int16:
                    return "Int16";
                case DataType.DataType_Int32:
                    return "Int32";
                case DataType.DataType_Int64:
                    return "Int64";
                case DataType.DataType_Single:
                    return "Single";
                case DataType.DataType_String:
                    return "String";
                // Any DataType member not listed above shows as blank rather than as its enum
                // name.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns null for any input; nothing maps a display name back to a DataType.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
