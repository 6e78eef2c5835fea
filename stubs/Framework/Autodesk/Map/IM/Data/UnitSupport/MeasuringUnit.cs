// Stand-in for the framework's unit identifiers; several spellings name the same unit.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public enum MeasuringUnit
    {
        Meter = 1,
        distanceUnitMeter = Meter,
        distanceUnitFeet = 2,

        Radian = 10,
        SxAngleRadian = Radian,
        GonAngleRadian = Radian,

        Gon = 11,
        SxAngleGon = Gon,
        GonAngleGon = Gon,
        angleUnitDegree400 = Gon,

        Degree = 12,
        SxAngleDegree = Degree,
        GonAngleDegree = Degree,
        angleUnitDegree360 = Degree,

        angleUnitMil6400 = 13,
        angleUnitMil6000 = 14,

        Second = 20,

        /// <summary>Accuracy of an angle, in radians.</summary>
        Radian_Accuracy = 30,

        /// <summary>The survey importers' pressure unit: readings in pascal divided by 1000.</summary>
        MeiosPascal = 9001
    }
}
