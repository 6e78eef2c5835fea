// Stand-in for the survey module's kinds of grid column: how a column's values are shown (unit kind, instrument unit, percent, number).
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public enum GridColumnUnitType
    {
        None = 0,
        Length = 1,
        Angle = 2,
        AngleUnit = 3,
        ArcSecond = 4,
        Area = 5,
        AsPercent = 6,
        Azimuth = 7,
        Bearing = 8,
        CoordinatesUnit = 9,
        DMS = 10,
        Distance_FACoordinateSystem = 11,
        Distance_GICoordinateSystem = 12,
        DoubleAngle = 13,
        DoubleLength = 14,
        Factor = 15,
        Fraction = 16,
        HeightUnit = 17,
        InstrumentAngle = 18,
        InstrumentLength = 19,
        LengthAngle = 20,
        MeasurementAngle = 21,
        MeasurementXYDistance = 22,
        Meter = 23,
        Millimeter = 24,
        NORMALVALUE = 25,
        NoUnit = 26,
        NorthEast = 27,
        Number = 28,
        Numeric = 29,
        ProjectLinear = 30,
        RightAngle = 31,
        SevenDigits = 32,
        UserDistanceUnit = 33,

        // Other names of the same kinds.
        NotSet = None,
        Distance = Length,
        DISTANCE = Length
    }
}
