// Stand-in for SurveySettings.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySettings
    {
    }
}
