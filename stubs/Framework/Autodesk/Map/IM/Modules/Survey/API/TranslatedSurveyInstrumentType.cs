// Stand-in for TranslatedSurveyInstrumentType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyInstrumentType
    {
    }
}
