// Stand-in for SurveyControlDistanceProject.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyControlDistanceProject
    {
    }
}
