// Stand-in for SurveyDistributions.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributions
    {
    }
}
