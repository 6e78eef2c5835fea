// Stand-in for TranslatedSurveyTransCalcPara.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public class TranslatedSurveyTransCalcPara
    {
    }
}
