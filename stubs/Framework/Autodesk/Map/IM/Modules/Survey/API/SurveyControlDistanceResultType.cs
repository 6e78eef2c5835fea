// Stand-in for SurveyControlDistanceResultType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyControlDistanceResultType
    {
    }
}
