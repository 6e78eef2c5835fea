// Stand-in for the survey module's quality indicators of a height adjustment.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyCompensationResultAltimetry : SurveyCompensationIndicators
    {
    }
}
