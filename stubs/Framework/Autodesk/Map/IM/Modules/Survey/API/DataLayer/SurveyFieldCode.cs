// Stand-in for SurveyFieldCode.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCode
    {
    }
}
