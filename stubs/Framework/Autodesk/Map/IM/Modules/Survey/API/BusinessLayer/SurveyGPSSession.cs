// Stand-in for SurveyGPSSession.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSSession
    {
    }
}
