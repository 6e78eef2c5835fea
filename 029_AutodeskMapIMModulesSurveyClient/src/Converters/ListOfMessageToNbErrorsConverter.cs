/*
 * Turns a collection of SurveyMessage into a short status string for display. It counts the
 * messages whose level is Warning or Error and formats that count with the binding's parameter as
 * a composite format string. For example, format "{0} problems" over one warning, two errors and
 * one message of any other level gives "3 problems". A zero count gives an empty string. A null
 * parameter becomes an empty format, which also gives an empty string. A value that is not such a
 * collection is returned as is, and converting back throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// Converts a ListOfMessage to a string with number of errors
    /// </summary>
    [Obfuscation(Exclude = true)]
    [ValueConversion(typeof(ICollection<SurveyMessage>), typeof(string))]
    internal class ListOfMessageToNbErrorsConverter : IValueConverter
    {
        /// <summary>
        /// Convert a ListOfMessage to a string with number of errors
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var listMessages = value as ICollection<SurveyMessage>;

            if (listMessages == null)
            {
                return value;
            }

            var format = (string)parameter ?? string.Empty;

            int nbErrors = 0;
            foreach (SurveyMessage error in listMessages)
            {
                // Warnings are counted together with errors, so "errors" in the result includes
                // both levels.
                if (error.LevelMsg == SurveyMessage.SurveyMessageLevel.Warning ||
                    error.LevelMsg == SurveyMessage.SurveyMessageLevel.Error)
                {
                    nbErrors++;
                }
            }

            string result = string.Empty;

            // Formatting only when the count is positive keeps the display blank when nothing
            // needs attention.
            if (nbErrors > 0)
            {
                result = string.Format(format, nbErrors);
            }

            return result;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
