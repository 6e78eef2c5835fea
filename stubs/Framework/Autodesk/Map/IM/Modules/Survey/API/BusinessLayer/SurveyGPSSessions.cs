// Stand-in for SurveyGPSSessions.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSSessions
    {
    }
}
