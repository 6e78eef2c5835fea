// Stand-in for TranslatedSurveyDistanceType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyDistanceType
    {
    }
}
