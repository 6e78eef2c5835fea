// Stand-in for SurveyDocumentCalculations.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDocumentCalculations
    {
    }
}
