// Stand-in for TranslatedSurveyPressureUnit.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyPressureUnit
    {
    }
}
