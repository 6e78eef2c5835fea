// Stand-in for SurveyProject.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyProject
    {
    }
}
