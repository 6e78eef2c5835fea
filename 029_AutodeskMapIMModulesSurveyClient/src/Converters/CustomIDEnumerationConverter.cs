/*
 * Lets WPF bindings turn raw identifier values into enum values and back, with the converter
 * parameter string choosing which enum applies. Convert casts to one of three enum types, and
 * ConvertBack casts survey distance and vertical angle types to long and measuring units to int. A
 * null value or parameter, or a parameter that matches none of the three keys, returns the value
 * unchanged.
 */
using System;
using System.Reflection;
using System.Windows.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// CustomIDEnumerationConverter
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal class CustomIDEnumerationConverter : IValueConverter
    {
        /// <summary>
        /// Each key below is the parameter string a binding passes to pick the target enum;
        /// parameter.Equals compares it with these constants.
        /// </summary>
        private const string TranslatedSurveyDistanceTypeKey = "TranslatedSurveyDistanceType";
        private const string TopobaseMeasuringUnitKey = "TopobaseMeasuringUnit";
        private const string TranslatedSurveyVerticalAngleTypeKey = "TranslatedSurveyVerticalAngleType";

        #region IValueConverter Members

        /// <summary>
        /// CustomIDEnumerationConverter
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || value == null)
            {
                return value;
            }

            // The value is cast straight to the enum, so the boxed value must already be castable
            // to SurveyDistanceType or the cast throws.
            if (parameter.Equals(TranslatedSurveyDistanceTypeKey))
            {
                value = (SurveyDistanceType)value;
            }
            else if (parameter.Equals(TopobaseMeasuringUnitKey))
            {
                // Unlike the other branches, Convert.ToInt32 accepts any convertible value (boxed
                // long, int, numeric string) before the cast to MeasuringUnit.
                int unitValue = System.Convert.ToInt32(value);
                value = (MeasuringUnit)unitValue;
            }
            else if (parameter.Equals(TranslatedSurveyVerticalAngleTypeKey))
            {
                value = (SurveyVerticalAngleType)value;
            }

            return value;
        }

        /// <summary>
        /// CustomIDEnumerationConverter
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || value == null)
            {
                return value;
            }

            // Both survey enum types share one branch because each is stored as a long.
            if (parameter.Equals(TranslatedSurveyDistanceTypeKey) ||
                parameter.Equals(TranslatedSurveyVerticalAngleTypeKey))
            {
                value = (long)value;
            }
            else if(parameter.Equals(TopobaseMeasuringUnitKey))
            {
                value = (int) value;
            }

            return value;
        }

        #endregion
    }
}
