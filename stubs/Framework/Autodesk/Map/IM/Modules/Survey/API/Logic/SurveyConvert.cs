// Stand-in for the survey module's unit conversion: like the framework's, but a null value (double.MinValue) stays null.
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public static class SurveyConvert
    {
        public static double FromUnitToUnit(double value, MeasuringUnit fromUnit, MeasuringUnit toUnit)
        {
            if (value == double.MinValue)
            {
                return value;
            }

            return Conversion.FromUnitToUnit(value, fromUnit, toUnit);
        }
    }
}
