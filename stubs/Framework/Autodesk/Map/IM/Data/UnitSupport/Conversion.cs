// Stand-in for the framework's unit conversion: converts a value between two units of the same kind.
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.UnitSupport
{
    public static class Conversion
    {
        /// <summary>Kind and size of each unit in the kind's base unit (meter, radian, pascal).</summary>
        private static readonly Dictionary<MeasuringUnit, KeyValuePair<MeasuringUnitType, double>> Units = new Dictionary<MeasuringUnit, KeyValuePair<MeasuringUnitType, double>>
        {
            { MeasuringUnit.Meter, Unit(MeasuringUnitType.Length, 1.0) },
            { MeasuringUnit.distanceUnitFeet, Unit(MeasuringUnitType.Length, 0.3048) },
            { MeasuringUnit.Millimeter, Unit(MeasuringUnitType.Length, 0.001) },
            { MeasuringUnit.Inch, Unit(MeasuringUnitType.Length, 0.0254) },
            { MeasuringUnit.Radian, Unit(MeasuringUnitType.Angle, 1.0) },
            { MeasuringUnit.Gon, Unit(MeasuringUnitType.Angle, Math.PI / 200.0) },
            { MeasuringUnit.Degree, Unit(MeasuringUnitType.Angle, Math.PI / 180.0) },
            { MeasuringUnit.angleUnitMil6400, Unit(MeasuringUnitType.Angle, Math.PI / 3200.0) },
            { MeasuringUnit.LongitudinalArcMinute, Unit(MeasuringUnitType.Angle, Math.PI / 10800.0) },
            { MeasuringUnit.LongitudinalArcSecond, Unit(MeasuringUnitType.Angle, Math.PI / 648000.0) },
            { MeasuringUnit.NaturalGrad, Unit(MeasuringUnitType.Angle, Math.PI / 200.0) },
            { MeasuringUnit.angleUnitMil6000, Unit(MeasuringUnitType.Angle, Math.PI / 3000.0) },
            { MeasuringUnit.GonAngleRadian, Unit(MeasuringUnitType.Angle, 1.0) },
            { MeasuringUnit.GonAngleGon, Unit(MeasuringUnitType.Angle, Math.PI / 200.0) },
            { MeasuringUnit.GonAngleDegree, Unit(MeasuringUnitType.Angle, Math.PI / 180.0) },
            { MeasuringUnit.MeiosPascal, Unit(MeasuringUnitType.Pressure, 1000.0) },
            { MeasuringUnit.Second, Unit(MeasuringUnitType.Time, 1.0) },
            { MeasuringUnit.Radian_Accuracy, Unit(MeasuringUnitType.Angular_Accuracy, 1.0) },
        };

        public static double FromUnitToUnit(double value, MeasuringUnit fromUnit, MeasuringUnit toUnit)
        {
            if (fromUnit == toUnit)
            {
                return value;
            }

            KeyValuePair<MeasuringUnitType, double> from = Lookup(fromUnit);
            KeyValuePair<MeasuringUnitType, double> to = Lookup(toUnit);
            if (from.Key != to.Key)
            {
                throw new ArgumentException("Units " + fromUnit + " and " + toUnit + " measure different kinds of values.");
            }

            return value * from.Value / to.Value;
        }

        public static double FromUnitToUnit(double value, UnitDefinition fromUnit, UnitDefinition toUnit)
        {
            return FromUnitToUnit(value, fromUnit.Unit, toUnit.Unit);
        }

        /// <summary>The kind of value a unit measures.</summary>
        internal static MeasuringUnitType KindOf(MeasuringUnit unit)
        {
            return Lookup(unit).Key;
        }

        private static KeyValuePair<MeasuringUnitType, double> Lookup(MeasuringUnit unit)
        {
            KeyValuePair<MeasuringUnitType, double> entry;
            if (!Units.TryGetValue(unit, out entry))
            {
                throw new ArgumentException("Unit " + unit + " has no conversion.");
            }

            return entry;
        }

        private static KeyValuePair<MeasuringUnitType, double> Unit(MeasuringUnitType type, double size)
        {
            return new KeyValuePair<MeasuringUnitType, double>(type, size);
        }
    }
}
