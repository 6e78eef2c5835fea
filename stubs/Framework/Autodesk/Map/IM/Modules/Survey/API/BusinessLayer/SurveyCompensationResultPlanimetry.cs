// Stand-in for SurveyCompensationResultPlanimetry.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyCompensationResultPlanimetry
    {
    }
}
