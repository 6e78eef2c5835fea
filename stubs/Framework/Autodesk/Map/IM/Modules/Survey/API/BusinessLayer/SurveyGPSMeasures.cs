// Stand-in for SurveyGPSMeasures.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSMeasures
    {
    }
}
