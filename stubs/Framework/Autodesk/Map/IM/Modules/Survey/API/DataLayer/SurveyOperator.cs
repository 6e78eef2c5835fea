// Stand-in for SurveyOperator.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyOperator
    {
    }
}
