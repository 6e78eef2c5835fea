// Stand-in for SurveyProjects.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProjects
    {
    }
}
