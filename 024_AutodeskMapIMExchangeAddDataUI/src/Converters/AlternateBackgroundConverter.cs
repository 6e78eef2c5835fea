using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    /// <summary>
    /// Gives rows alternating backgrounds by their position among their siblings: white for even positions, light
    /// grey for odd ones, and transparent for an item that is no row (position -1).
    /// </summary>
    abstract class AlternateBackgroundConverter : IValueConverter
    {
        private static readonly Brush evenBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
        private static readonly Brush oddBrush = new SolidColorBrush(Color.FromRgb(245, 245, 245));

        /// <summary>The position of the row among its siblings, or -1.</summary>
        protected abstract int GetItemIndex(object value);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int index = GetItemIndex(value);
            if (index < 0)
            {
                return Brushes.Transparent;
            }
            return index % 2 == 0 ? evenBrush : oddBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
