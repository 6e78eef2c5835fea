/*
 * Shows a splitter only when the bound collection of combo box items holds at least one item whose
 * Tag is a FileInfo. It collapses otherwise, and also for a null or non-enumerable value.
 * ConvertBack is not implemented.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Controls;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Windows;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(IEnumerable<ComboBoxItem>), typeof(Visibility))]
    class SplitterVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sources = value as IEnumerable;
            if (sources != null)
            {
                // The foreach casts every element to ComboBoxItem, so the collection must hold
                // only ComboBoxItems or the loop throws InvalidCastException. The scan stops at
                // the first match.
                foreach (ComboBoxItem tag in sources)
                {
                    if (tag.Tag is FileInfo)
                    {
                        //Only show when there are file based datasources
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
