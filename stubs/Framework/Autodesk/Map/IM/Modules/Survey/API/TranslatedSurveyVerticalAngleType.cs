// Stand-in for TranslatedSurveyVerticalAngleType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyVerticalAngleType
    {
    }
}
