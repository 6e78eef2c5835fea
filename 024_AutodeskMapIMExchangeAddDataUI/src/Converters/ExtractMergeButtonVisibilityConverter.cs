/*
 * Shows a button only when every bound value is a Boolean true. Any false, null or non-Boolean
 * entry gives Hidden, which keeps its layout space. An empty values array counts as all true and
 * gives Visible.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [Obfuscation(Exclude = true)]
    class ExtractMergeButtonVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Hidden;
            if (values.All(val => val is bool && (bool)val))
            {
                result = Visibility.Visible;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
