// Stand-in for the framework's unit numbers: each survey angle unit has the number of its MeasuringUnit.
namespace Autodesk.Map.IM.Data.UnitSupport
{
    public enum UnitID
    {
        SurveyAngleRadian = MeasuringUnit.Radian,
        SurveyAngleRadianDecimalDegree = MeasuringUnit.GonAngleRadian,
        SurveyAngleGonWithConverter = MeasuringUnit.Gon,
        SurveyAngleGonConverter = MeasuringUnit.GonAngleGon,
        SurveyAngleDecimalDegreeWithConverter = MeasuringUnit.Degree,
        SurveyAngleDecimalDegreeConverter = MeasuringUnit.GonAngleDegree
    }
}
