// Stand-in for SurveyCompensationResultAltimetry.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyCompensationResultAltimetry
    {
    }
}
