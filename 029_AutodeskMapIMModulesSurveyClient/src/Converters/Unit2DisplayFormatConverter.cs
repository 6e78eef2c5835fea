/*
 * Picks the numeric display format for a measuring unit from the running SurveyApplication's
 * survey settings; ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Reflection;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    [Obfuscation(Exclude = true)]
    class Unit2DisplayFormatConverter : IValueConverter
    {
        /// <summary>
        /// A standard .NET format: a grouped number with three decimals, used when there is no unit
        /// or no application instance.
        /// </summary>
        private const string DEFAULT_FORMAT = "N3";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return DEFAULT_FORMAT;

            // A non-null value that is not a MeasuringUnit throws InvalidCastException at this
            // cast.
            MeasuringUnit unitType = (MeasuringUnit) value;
            SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
            if (app == null) return DEFAULT_FORMAT;
            
            SurveySettings settingsObject = app.DataObject.SurveySettings;
            return settingsObject.GetDisplayFormat(unitType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("The method or operation is not implemented.");
        }
    }
}
