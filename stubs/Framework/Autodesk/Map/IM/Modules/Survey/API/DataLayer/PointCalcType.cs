// Stand-in for the survey module's kinds of a field point in the calculation.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum PointCalcType : long
    {
        NewPoint = 1,
        FixPoint = 2,
        MovePoint = 3,
        CalculationPoint = 4,

        /// <summary>Given by its coordinates.</summary>
        Coordinates = 5,

        /// <summary>A moveable point, changed by the calculation.</summary>
        Change = MovePoint
    }
}
