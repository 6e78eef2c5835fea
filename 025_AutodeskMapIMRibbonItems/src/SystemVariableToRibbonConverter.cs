/*
 * Value converter that wraps a bound value in a new RibbonCommandButton and, going back, returns
 * that button's UserData.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Autodesk.AutoCAD.Ribbon;

namespace Autodesk.Map.IM.RibbonItems
{
  /// <summary>
  /// Converts the AutoCAD system variable to Ribbon command
  /// </summary>
  public class SystemVariableToRibbonConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return new RibbonCommandButton(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The value must be a RibbonCommandButton, or the cast throws.
      return ((RibbonCommandButton) value).UserData;
    }
  }
}
