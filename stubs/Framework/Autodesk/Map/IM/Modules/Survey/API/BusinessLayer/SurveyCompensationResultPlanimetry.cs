// Stand-in for the survey module's quality indicators of a planimetric adjustment.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyCompensationResultPlanimetry : SurveyCompensationIndicators
    {
    }
}
