// Stand-in for SurveySettingFormatUnits.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySettingFormatUnits
    {
    }
}
