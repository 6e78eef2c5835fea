// Stand-in for the framework's prompt options with units: a value with its unit, offered as a prompt's default.
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Map
{
    public static class MeasuringUnitOptions
    {
        public class MeasuringUnitDoubleOption
        {
            public MeasuringUnitDoubleOption(double? measuringValue, MeasuringUnit measuringUnit)
            {
                MeasuringValue = measuringValue;
                MeasuringUnit = measuringUnit;
            }

            public double? MeasuringValue { get; set; }

            public MeasuringUnit MeasuringUnit { get; set; }
        }
    }
}
