// Stand-in for the framework's unit kinds: which kind of value a document unit setting is for.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public enum MeasuringUnitType
    {
        Length = 1,
        Angle = 2,
        Pressure = 3,
        Temperature = 4,
        Time = 5,
        Angular_Accuracy = 6,

        // Other names of the same kinds.
        Distance = Length,
        UNITTYPE_Distance = Length,
        UNITTYPE_Angle = Angle
    }
}
