using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Reflection;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.Client.Converters
{
    /// <summary>
    /// Converter that can convert between different unit values. The value is specified as <see cref="double"/> value.
    /// The <paramref name="parameter"/> has to be a <code>List</code> of <see cref="MeasuringUnit"/>s. It must
    /// contain two valid(!= 0)... fields otherwise no conversion is made. 
    /// The value is then converted <code>FromUnitToUnit(value, unit1, unit2)</code>
    /// in the ConvertBack method the function is called with <code>FromUnitToUnit(value, unit2, unit1)</code>. 
    /// </summary>
    [Obfuscation(Exclude = true)]
    class UnitConverter : IValueConverter
    {
        #region IValueConverter implemented methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a list of exactly two units, [from, to], for Convert.
            List<MeasuringUnit> units = parameter as List<MeasuringUnit>;

            // Any other parameter leaves the value untouched, so a missing or wrong parameter
            // never throws here.
            if (units != null && units.Count == 2 && 
                units[1] != MeasuringUnit.Undefined &&
                units[0] != MeasuringUnit.Undefined)
            {
                // first check if value can be converted else just convert it back (NaN, null string etc.)
                bool convert = true;

                if (value is double || value is Int64 || value is int || value is string)
                {
                    NullableValue nValue = new NullableValue(value);
                    // Null and infinite values are not converted, so an empty cell is not turned
                    // into a number.
                    convert = !nValue.IsNull && !nValue.IsInfinity;
                }

                if (convert)
                {
                    // convert it
                    return Autodesk.Map.IM.Data.UnitSupport.Conversion.FromUnitToUnit(System.Convert.ToDouble(value), units[0], units[1]);
                }
            }
            // else just show value as it is
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<MeasuringUnit> units = parameter as List<MeasuringUnit>;

            // Only the target unit is checked here; an Undefined source unit is still passed to
            // the conversion.
            if (units != null && units.Count == 2 && 
                units[1] != MeasuringUnit.Undefined)
            {
                // first check if value can be converted else just convert it back (NaN, null string etc.)
                bool convert = true;

                if (value is double || value is Int64 || value is int || value is string)
                {
                    NullableValue nValue = new NullableValue(value);
                    convert = !nValue.IsNull && !nValue.IsInfinity;
                }

                if (convert)
                {
                    // convert it back to the base unit
                    return Autodesk.Map.IM.Data.UnitSupport.Conversion.FromUnitToUnit(System.Convert.ToDouble(value), units[1], units[0]);
                }
            }
            // else just show value as it is
            return value;
        }
        #endregion
    }
}
