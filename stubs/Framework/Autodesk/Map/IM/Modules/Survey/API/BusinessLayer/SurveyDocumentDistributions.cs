// Stand-in for SurveyDocumentDistributions.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDocumentDistributions
    {
    }
}
