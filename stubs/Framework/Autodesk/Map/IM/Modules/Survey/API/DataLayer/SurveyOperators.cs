// Stand-in for SurveyOperators.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyOperators
    {
    }
}
