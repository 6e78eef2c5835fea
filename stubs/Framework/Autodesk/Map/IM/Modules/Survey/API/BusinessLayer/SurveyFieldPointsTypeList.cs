// Stand-in for the survey module's lists of field points by calculation kind (two spellings name the same list).
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public enum SurveyFieldPointsTypeList
    {
        PlanimetryFixpoint = 0,
        PlanimetryNewPoint = 1,
        PlanimetryMovePoint = 2,
        AltimetryFixpoint = 3,
        AltimetryNewPoint = 4,
        AltimetryMovePoint = 5,
        PlanimetryNewpoint = PlanimetryNewPoint,
        PlanimetryMoveablepoint = PlanimetryMovePoint,
        AltimetryNewpoint = AltimetryNewPoint,
        AltimetryMoveablepoint = AltimetryMovePoint
    }
}
