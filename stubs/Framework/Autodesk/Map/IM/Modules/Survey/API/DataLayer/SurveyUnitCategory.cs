// Stand-in for SurveyUnitCategory.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public enum SurveyUnitCategory
    {
    }
}
