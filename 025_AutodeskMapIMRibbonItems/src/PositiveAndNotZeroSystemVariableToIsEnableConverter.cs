/*
 * WPF multi-value converter that returns true only when the first bound value is true and the
 * second, read as a short, is above zero.
 */
using System;
using System.Windows.Data;
using System.Globalization;


namespace Autodesk.Map.IM.RibbonItems
{
   public class PositiveAndNotZeroSystemVariableToIsEnableConverter : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         bool isJobDependent = (bool)values[0];
         // Any value System.Convert can turn into a short works here; for example, the string "1"
         // enables and "0" disables.
         short systemVariableIsJobEnable = System.Convert.ToInt16(values[1]);
         return (isJobDependent && systemVariableIsJobEnable > 0);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
