// Stand-in for TranslatedSurveyAngleUnit.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyAngleUnit
    {
    }
}
