/*
 * Combines several bound Boolean values into one result using the space-separated operators passed
 * as the converter parameter. It works strictly left to right with no precedence: operator k joins
 * the running result with value k+1, so the parameter "and or" over true, false, true gives (true
 * and false) or true = true. A missing parameter or a count mismatch gives false, and ConvertBack
 * returns null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Converters
{
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    class EnhancedMultiBooleanConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // By default, default value is false. For Or operation, this is too. 
            bool result = false;
            // A null or non-string parameter leaves operators null. An empty string splits into
            // one empty entry, which then fails the count check below.
            var operators = (parameter as string)?.Split(' ');
            if (operators == null)
            {
                return result;
            }

            // There must be exactly one operator for each gap between values; for example, three
            // values need two operators, and any other count makes the whole result false.
            if (operators.Length != values.Length - 1)
            {
                // [true] must have ! ([and] || [or]). so operators.Length == values.Length -1
                return result;
            }

            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                // Non-Boolean entries are skipped and leave the running result unchanged. If the
                // first entry is skipped, the result starts from false.
                if (value is Boolean)
                {
                    if (i == 0)
                    {
                        // first one.
                        result = (bool)values[0];
                    }
                    else
                    {
                        // i - 1
                        var current = operators[i - 1];
                        // Matching is case-insensitive, and any operator other than "or" or "and"
                        // leaves the result as it was.
                        switch (current.ToLowerInvariant())
                        {
                            case "or":
                                if (!result)
                                {
                                    result = (bool)values[i];
                                }
                                else
                                {
                                    result = true;
                                }
                                break;
                            case "and":
                                if (result)
                                {
                                    result = (bool)values[i];
                                }
                                else
                                {
                                    result = false;
                                }
                                break;
                        }
                    }
                }
            }


            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
