// Stand-in for the framework's unit identifiers; several spellings name the same unit, the GonAngle* units have the sizes of their SxAngle* namesakes under numbers of their own.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public enum MeasuringUnit
    {
        /// <summary>No unit chosen.</summary>
        Undefined = 0,
        NoUnits = Undefined,
        None = Undefined,
        NotSpecified = Undefined,
        Unitless = Undefined,

        Meter = 1,
        distanceUnitMeter = Meter,
        distanceUnitFeet = 2,
        Millimeter = 3,
        Inch = 4,

        Radian = 10,
        SxAngleRadian = Radian,

        Gon = 11,
        SxAngleGon = Gon,
        angleUnitDegree400 = Gon,

        Degree = 12,
        SxAngleDegree = Degree,
        angleUnitDegree360 = Degree,
        AngleDegree = Degree,
        DecimalDegree = Degree,
        AU_DegreesDecimal = Degree,

        angleUnitMil6400 = 13,
        angleUnitMil6000 = 14,

        GonAngleRadian = 15,
        GonAngleGon = 16,
        GonAngleDegree = 17,

        /// <summary>An arc minute (1/60 degree) and an arc second (1/3600 degree).</summary>
        LongitudinalArcMinute = 18,
        LongitudinalArcSecond = 19,
        /// <summary>The natural (centesimal) grad: 400 to the full circle.</summary>
        NaturalGrad = 21,
        Second = 20,

        /// <summary>Accuracy of an angle, in radians.</summary>
        Radian_Accuracy = 30,

        /// <summary>How a document stores orientations: the direction zero points to and the turning sense.</summary>
        GradiansCounterclockwiseFromEast = 40,
        GradiansCounterclockwiseFromNorth = 41,
        GradiansCounterclockwiseFromSouth = 42,
        GradiansClockwiseFromEast = 43,
        GradiansClockwiseFromNorth = 44,
        GradiansClockwiseFromSouth = 45,

        /// <summary>The survey importers' pressure unit: readings in pascal divided by 1000.</summary>
        MeiosPascal = 9001
    }
}
