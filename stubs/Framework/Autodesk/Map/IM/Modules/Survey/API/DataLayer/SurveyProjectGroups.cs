// Stand-in for SurveyProjectGroups.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjectGroups
    {
    }
}
