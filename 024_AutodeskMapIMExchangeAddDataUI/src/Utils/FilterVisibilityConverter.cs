/*
 * WPF converter that returns Visible when the bound value is an FDO PropertyDefinition and Hidden
 * otherwise, including for null, so the hidden element still takes up layout space. It is marked
 * obsolete with the error flag set, so C# code that references it fails to compile.
 */
using System;
using System.Windows;
using System.Windows.Data;
using OSGeo.FDO.Schema;
using System.Reflection;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    /// <summary>
    /// Filter Visibility Converter
    /// </summary>
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(PropertyDefinition), typeof(Visibility))]
    [Obsolete("This converter is obsolete, please implement your own converter.", true)]
    public class FilterVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PropertyDefinition propDef = value as PropertyDefinition;
            if (propDef != null)
            {
                return Visibility.Visible;
            }

            return System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Throws NotImplementedException, so the converter supports only one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
