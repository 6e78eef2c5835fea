// Stand-in for TranslatedSurveyDistanceUnit.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyDistanceUnit
    {
    }
}
