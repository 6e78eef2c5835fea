// Stand-in for SurveyFieldPointsTypeList.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public enum SurveyFieldPointsTypeList
    {
    }
}
