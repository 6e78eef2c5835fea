// Stand-in for TranslatedSurveyTemperatureUnit.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyTemperatureUnit
    {
    }
}
