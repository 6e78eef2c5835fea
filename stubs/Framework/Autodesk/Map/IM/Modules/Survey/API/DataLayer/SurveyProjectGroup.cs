// Stand-in for SurveyProjectGroup.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjectGroup
    {
    }
}
